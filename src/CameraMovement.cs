/*
 * Lets the player drag or swipe the level-select camera between islands and snaps it to the island
 * nearest to where the drag ends. A press records the touch point and camera anchor and starts the
 * "drag" coroutine, which moves the camera each frame. Release kills that coroutine and snaps the
 * camera. A press that starts on a level button only moves the camera once the pointer leaves the
 * MouseArea around that button; the button is then flagged through ButtonLevel.ClickedButton so
 * its release is not a click. After each focus, culling keeps only islands within two places of
 * the current one active.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CameraMovement : MonoBehaviourSingleton<CameraMovement>
{
    public enum CamSpeeds
    {
        Instant,
        Slow,
        Fast
    }

    /// <summary>
    /// Static and shared with ButtonLevel, which sets it when a level launches; while it is set,
    /// all mouse handlers return at once.
    /// </summary>
    public static bool Blocked;

    public GameObject MouseArea;

    [Header("Camera Smoothness")]
    public Vector3 Offset;
    public float Sensitivity;
    public float ReturnDuration;
    public float DragThreshold;

    public int IslandObjectIndex;
    public IslandObject[] Islands;
    /// <summary>
    /// The island the camera will snap to on release. It is updated every drag frame and by
    /// CheckSwipe.
    /// </summary>
    private int m_NextIslandObjectIndex;

    private Vector3 m_TouchPoint;

    private Vector3 m_CamAnchor;

    private bool m_ClickedOnButton;

    [Header("Swipe"), SerializeField, Space]
    private float m_SwipeTime;

    /// <summary>
    /// m_SwipeLen is compared with a squared pixel distance, so a 100-pixel threshold needs a value
    /// of 10000.
    /// </summary>
    [SerializeField]
    private float m_SwipeLen, m_SwipeDisplacement;

    private float m_ElapsedTime;

    public static bool CullingOn = true;

    void OnMouseDown()
    {
        if (Blocked)
            return;

        m_TouchPoint = Input.mousePosition;
        // The anchor is where the drag starts from: every drag frame moves relative to it, not to
        // the camera's current position.
        m_CamAnchor = GetIslandCoord(IslandObjectIndex) + Offset;

        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

        // Only the first hit tagged Button Level counts; the MouseArea is then placed around that
        // button.
        foreach (var hit in hits)
        {
            if (hit.transform.CompareTag("Button Level"))
            {
                ButtonLevel.ClickedButton = hit.transform.GetComponent<ButtonLevel>();
                m_ClickedOnButton = true;
                UpdateMouseArea(hit.transform.position);
                break;
            }
        }

        Timing.RunCoroutine(_DragLoop(), "drag");

        // The timer is reset here and grows only in OnMouseDrag, so a release with no drag frame
        // keeps it at zero and skips the swipe check.
        m_ElapsedTime = 0;
    }

    void OnMouseDrag()
    {
        if (Blocked)
            return;

        m_ElapsedTime += Time.deltaTime;

        // Leaving the area around the pressed button turns the press into a camera drag. Resetting
        // m_TouchPoint makes displacement start from zero, so the camera does not jump by the
        // distance already moved.
        if (m_ClickedOnButton && ButtonLevel.ClickedButton && !ButtonLevel.ClickedButton.IsDraggingCamera && !MouseOnArea())
        {
            MouseArea.SetActive(false);
            ButtonLevel.ClickedButton.IsDraggingCamera = true;
            ButtonLevel.ClickedButton.Dragged = true;
            if (m_ClickedOnButton)
                ButtonLevel.ClickedButton.Shrink();
            m_TouchPoint = Input.mousePosition;
        }
    }

    void UpdateMouseArea(Vector3 pos)
    {
        MouseArea.SetActive(true);
        MouseArea.transform.position = new Vector3(pos.x, pos.y, transform.position.z);

        // displacement is touch point minus pointer, so moving the pointer left counts as Right.
        // Each edge piece is shown when the navigation it would trigger is not allowed for the
        // current island.
        MouseArea.transform.Find("Left").gameObject.SetActive(!Islands[IslandObjectIndex].NavigationDirections.Contains(Sweeper.Directions.Right));
        MouseArea.transform.Find("Right").gameObject.SetActive(!Islands[IslandObjectIndex].NavigationDirections.Contains(Sweeper.Directions.Left));
        MouseArea.transform.Find("Up").gameObject.SetActive(!Islands[IslandObjectIndex].NavigationDirections.Contains(Sweeper.Directions.Down));
        MouseArea.transform.Find("Down").gameObject.SetActive(!Islands[IslandObjectIndex].NavigationDirections.Contains(Sweeper.Directions.Up));
    }

    bool MouseOnArea()
    {
        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

        foreach (var hit in hits)
        {
            if (hit.transform.gameObject.CompareTag("Mouse Area"))
                return true;
        }

        return false;
    }

    IEnumerator<float> _DragLoop()
    {
        while (true)
        {
            // While a press on a button has not yet turned into a drag, the camera stays put.
            if (!m_ClickedOnButton || ButtonLevel.ClickedButton.IsDraggingCamera)
                MouseDrag();

            yield return 0;
        }
    }

    void MouseDrag()
    {
        Vector3 displacement = m_TouchPoint - Input.mousePosition;

        Vector3 move = Vector3.zero;
        Vector3 up = Vector3.zero;
        // Only the dominant axis moves the camera, and only in a direction the island allows. For
        // example, with Sensitivity 0.5, moving the pointer 100 pixels left gives displacement.x
        // 100 and moves the camera target 50 units right.
        if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
        {
            if ((displacement.x > 0 && System.Array.FindIndex(Islands[IslandObjectIndex].NavigationDirections, x => x == Sweeper.Directions.Right) > -1) || (displacement.x < 0 && System.Array.FindIndex(Islands[IslandObjectIndex].NavigationDirections, x => x == Sweeper.Directions.Left) > -1))
            {
                move = Vector3.right * displacement.x * Sensitivity;
                SoftFocus(m_CamAnchor + move, false, true);
            }
        }
        else
        {
            if ((displacement.y > 0 && System.Array.FindIndex(Islands[IslandObjectIndex].NavigationDirections, x => x == Sweeper.Directions.Up) > -1) || (displacement.y < 0 && System.Array.FindIndex(Islands[IslandObjectIndex].NavigationDirections, x => x == Sweeper.Directions.Down) > -1))
            {
                up = Vector3.up * displacement.y * Sensitivity;
                SoftFocus(m_CamAnchor + up, false, true);
            }
        }

        // The snap target follows the camera's current, possibly mid-tween, position each frame.
        m_NextIslandObjectIndex = ClosestIslandIndex(transform.position);
    }

    void OnMouseUp()
    {
        if (Blocked)
            return;

        if (m_ClickedOnButton)
        {
            ButtonLevel.ClickedButton.IsDraggingCamera = false;
            m_ClickedOnButton = false;
        }

        MouseArea.SetActive(false);

        if (IslandObjectIndex != m_NextIslandObjectIndex)
            SoundEffectsPlayer.Instance.Play("sfx-lvlselect-ilha-swipe", false, false, 0.9F, 1.1F);

        IslandObjectIndex = m_NextIslandObjectIndex;
        SoftFocus(GetIslandCoord(IslandObjectIndex), false, true);

        Timing.KillCoroutines("drag");

        // A quick release may override the nearest-island snap: CheckSwipe picks the island one
        // swipe step ahead instead.
        if (m_ElapsedTime > 0 && m_ElapsedTime < m_SwipeTime && CheckSwipe())
        {
            IslandObjectIndex = m_NextIslandObjectIndex;
            SoftFocus(GetIslandCoord(IslandObjectIndex), false, true);
        }
    }

    bool CheckSwipe()
    {
        Vector3 displacement = m_TouchPoint - Input.mousePosition;

        if (displacement.sqrMagnitude > m_SwipeLen)
        {
            if (Mathf.Abs(displacement.y) > Mathf.Abs(displacement.x))
                m_NextIslandObjectIndex = ClosestIslandIndex(transform.position + Vector3.up * m_SwipeDisplacement * (displacement.y / Mathf.Abs(displacement.y)));
            else
                m_NextIslandObjectIndex = ClosestIslandIndex(transform.position + Vector3.right * m_SwipeDisplacement * (displacement.x / Mathf.Abs(displacement.x)));

            if (IslandObjectIndex != m_NextIslandObjectIndex)
                SoundEffectsPlayer.Instance.Play("sfx-lvlselect-ilha-swipe", false, false, 0.9F, 1.1F);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear scan. On a tie, the earlier index wins, and an empty array gives 0.
    /// </summary>
    int ClosestIslandIndex(Vector3 currentPosition)
    {
        float minDist = float.MaxValue;
        int minIndex = 0;

        for (int i = 0; i < Islands.Length; i++)
        {
            float newDist = Vector3.Distance(GetIslandCoord(i), currentPosition);

            if (newDist < minDist)
            {
                minDist = newDist;
                minIndex = i;
            }
        }

        return minIndex;
    }

    public void SoftFocus(Vector3 target, bool slow, bool cull)
    {
        // Cancelling first lets each drag frame replace the previous move tween instead of
        // stacking with it.
        LeanTween.cancel(gameObject);

        // Slow takes twice the duration with in-out easing; otherwise the camera eases out over
        // ReturnDuration.
        if (slow)
            LeanTween.move(gameObject, target + Offset, ReturnDuration * 2).setEaseInOutExpo();
        else
            LeanTween.move(gameObject, target + Offset, ReturnDuration).setEaseOutExpo();

        if (cull && CullingOn)
            CullIslands(2);
    }

    void HardFocus(Vector3 target, bool cull)
    {
        LeanTween.cancel(gameObject);

        transform.position = target + Offset;

        if (cull && CullingOn)
            CullIslands(2);
    }

    public void SetCamToIsland(string id, CamSpeeds speed)
    {
        UpdateCurrentIsland(id);
        switch (speed)
        {
            case CamSpeeds.Instant:
                HardFocus(IslandObject.GetIslandObjectById(id).transform.position, true);
                break;
            case CamSpeeds.Slow:
                SoftFocus(IslandObject.GetIslandObjectById(id).transform.position, true, true);
                break;
            case CamSpeeds.Fast:
                SoftFocus(IslandObject.GetIslandObjectById(id).transform.position, false, true);
                break;
        }
    }

    void UpdateCurrentIsland(string id)
    {
        IslandObject newIsland = IslandObject.GetIslandObjectById(id);

        // Both indices are set so that a later mouse release does not snap back to the old island.
        IslandObjectIndex = m_NextIslandObjectIndex = Islands.IndexOf(newIsland);
    }

    private Vector3 GetIslandCoord(int index)
    {
        // The Vector2 anchored position becomes a Vector3 with z of zero.
        return Islands[index].GetComponent<RectTransform>().anchoredPosition;
    }

    private void CullIslands(int range)
    {
        // The first NormalIslandsCount entries of Islands are treated as main islands. Any later
        // index is mapped to the index of the island its SideIslandObject refers to.
        int islandCount = GameManager.Instance.CurrentProgression.NormalIslandsCount;

        int midIndex = 0;

        if (IslandObjectIndex < islandCount)
            midIndex = IslandObjectIndex;
        else
            midIndex = Islands.IndexOf(Islands[IslandObjectIndex].SideIslandObject);

        for (int i = 0; i < islandCount; i++)
        {
            // For example, with midIndex 5 and range 2, islands 3 to 7 stay active. Each side
            // island is switched with its main island.
            bool inRange = (i >= midIndex - range) && (i <= midIndex + range);

            if (!inRange)
            {
                if (Islands[i].gameObject.activeInHierarchy)
                    Islands[i].gameObject.SetActive(false);

                if (Islands[i].SideIslandObject && Islands[i].SideIslandObject.gameObject.activeInHierarchy)
                    Islands[i].SideIslandObject.gameObject.SetActive(false);
            }
            else
            {
                if (!Islands[i].gameObject.activeInHierarchy)
                {
                    Islands[i].gameObject.SetActive(true);
                    // ActivateScreen runs only when an island goes from inactive to active, not on
                    // every call.
                    Islands[i].ScreenAnim.ActivateScreen();
                }

                if (Islands[i].SideIslandObject && !Islands[i].SideIslandObject.gameObject.activeInHierarchy)
                {
                    Islands[i].SideIslandObject.gameObject.SetActive(true);
                    Islands[i].SideIslandObject.ScreenAnim.ActivateScreen();
                }
            }
        }
    }

    public void ActivateAllIslands()
    {
        // Every entry, side islands included, is activated regardless of culling.
        for (int i = 0; i < Islands.Length; i++)
        {
            Islands[i].gameObject.SetActive(true);
            Islands[i].ScreenAnim.ActivateScreen();
        }
    }
}
