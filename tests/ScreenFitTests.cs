using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BaseScene;

[Collection("Game")]
public class ScreenFitTests
{
	public ScreenFitTests(GameFixture game)
	{
	}

	sealed class Fitted
	{
		public GameObject Root;
		public Camera Camera;
		public Transform Down, Up, Moved, MovedRect;
		public CanvasScaler Scaler;
	}

	static Fitted Build(int width, int height)
	{
		Screen.width = width;
		Screen.height = height;
		var f = new Fitted();
		Engine.Build(() =>
		{
			f.Root = new GameObject("Screen Fit");
			f.Camera = Child<Camera>(f.Root, "Camera");
			f.Camera.orthographicSize = 10;
			f.Camera.gameObject.AddComponent<ChangeOrthoSizeOnAwakeIfMegaWide>();
			f.Down = Child<ScaleIfMegaWide>(f.Root, "Down").transform;
			var up = Child<ScaleIfMegaWide>(f.Root, "Up");
			Serialize(up, "_scaleType", 0);
			Serialize(up, "_resizingFactorMultiplier", 0.5f);
			up.transform.localScale = Vector3.one * 2;
			f.Up = up.transform;
			var moved = Child<IncPositionIfMegaWide>(f.Root, "Moved");
			Serialize(moved, "_positionIncrementBase", new Vector3(0, 100, 0));
			moved.transform.position = new Vector3(1, 1, 0);
			f.Moved = moved.transform;
			GameObject rect = Prefabs.Rect(f.Root, "Moved Rect");
			Serialize(rect.AddComponent<IncPositionIfMegaWide>(), "_positionIncrementBase", new Vector3(0, -50, 0));
			f.MovedRect = rect.transform;
			f.Scaler = f.Root.AddComponent<CanvasScaler>();
			f.Root.AddComponent<ScreenResize>().scaler = f.Scaler;
		});
		return f;
	}

	[Fact]
	public void ATallScreenWidensTheCameraAndScalesAndMovesTheMarkedObjects()
	{
		try
		{
			Fitted f = Build(1080, 2340);
			Assert.Equal(12.1875f, f.Camera.orthographicSize, 3);
			Assert.Equal(1 / 1.21875f, f.Down.localScale.x, 3);
			Assert.Equal(2 * 1.21875f * 0.5f, f.Up.localScale.x, 3);
			Assert.Equal(101, f.Moved.position.y, 3);
			Assert.Equal(-50, f.MovedRect.localPosition.y, 3);
			Assert.Equal(1920 * 1080 / 2340f, f.Scaler.referenceResolution.x, 2);
			Assert.Equal(1920, f.Scaler.referenceResolution.y);
			Object.Destroy(f.Root);

			f = Build(1080, 1930);
			Assert.Equal(10, f.Camera.orthographicSize);
			Assert.Equal(1, f.Down.localScale.x);
			Assert.Equal(1, f.Moved.position.y);
			Object.Destroy(f.Root);
		}
		finally
		{
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}

	/// <summary>
	/// Grid fits its camera so that the bottom-right tile's corner lands at (CamDistX, CamDistY) of
	/// the viewport, one axis on it and the other inside; a small board on a wide screen stops at
	/// MobileMinSize.
	/// </summary>
	[Fact]
	public void TheGridFitsTheCameraToTheBoardButNotBelowTheMinimumSize()
	{
		try
		{
			Grid grid = Play.Level("C", 10);
			Vector3 tile = grid.GetCell(grid.Width - 1, 0).transform.position;
			Vector3 corner = Camera.main.WorldToViewportPoint(tile + new Vector3(1, -1) * Prefabs.CELL_SIZE / 2);
			float e = grid.Epsilon;
			Assert.True(corner.x <= grid.CamDistX + e && corner.y >= grid.CamDistY - e, corner.ToString());
			Assert.True(Mathf.Abs(corner.x - grid.CamDistX) <= e || Mathf.Abs(corner.y - grid.CamDistY) <= e, corner.ToString());
			Assert.True(Camera.main.orthographicSize > grid.MobileMinSize);

			Screen.width = Screen.height = 1080;
			grid = Play.Level("A", 2);
			Assert.Equal(grid.MobileMinSize, Camera.main.orthographicSize);
		}
		finally
		{
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}
}
