// The prefabs that the scenes and GlobalPrefabs hold, built with just the parts their scripts find.
using UnityEngine;
using UnityEngine.UI;
using static BaseScene;

/// <summary>
/// Each builder makes an object with Engine.Prefab, adds the script the game looks up, and fills
/// that script's fields with named children made by Child, so the script finds the parts it reads.
/// </summary>
static class Prefabs
{
	/// <summary>
	/// World size of one grid cell, used for the cell collider and the cover sprite here, and for
	/// the finger and splash offsets in TutorialScene.
	/// </summary>
	public const float CELL_SIZE = 2f;

	/// <summary>
	/// Everything the GlobalPrefabs table holds beside the pooled prefabs of the base scene.
	/// </summary>
	public static GameObject[] Global()
	{
		// BlockCount is listed after the plain blocks because it calls Block<BlockCount> and then
		// adds the Animator, the text and the arrows that a count tile needs.
		return new[]
		{
			GridCell(),
			Block<BlockBlue>(Sweeper.Types.Blue), Block<BlockRed>(Sweeper.Types.Red), Block<BlockThrow>(Sweeper.Types.Throw),
			Block<BlockMoveBoard>(Sweeper.Types.MoveBoard), Block<BlockMoveLine>(Sweeper.Types.MoveLine), Block<BlockSwap>(Sweeper.Types.Swap),
			Block<BlockStart>(Sweeper.Types.Start), Block<BlockEnd>(Sweeper.Types.End), Block<BlockPortal>(Sweeper.Types.Portal), BlockCount(),
			TextSelector("Text Selector (Side)"), TextSelector("Text Selector (Top)"),
			Tutorial(), RootFinger()
		};
	}

	/// <summary>
	/// The rect is size*100 pixels at 100 pixels per unit, so the sprite is size world units across
	/// with its pivot at the centre; for CELL_SIZE 2 that is a 200×200 rect, 2 units wide.
	/// </summary>
	public static Sprite Sprite(float size)
	{
		return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, size * 100, size * 100), Vector2.one * 0.5f, 100);
	}

	static GameObject GridCell()
	{
		GameObject cell = Engine.Prefab("Grid Cell");
		var gridCell = cell.AddComponent<GridCell>();
		// The box spans one cell in X and Y and is only 0.2 deep, giving taps on the cell
		// something to hit.
		cell.AddComponent<BoxCollider>().size = new Vector3(CELL_SIZE, CELL_SIZE, 0.2f);
		GameObject sprite = Child(cell, "Sprite");
		sprite.AddComponent<Animator>();
		// Cover is a child of the Sprite object, which carries the Animator, and not a child of
		// the cell root.
		gridCell.Cover = Child<SpriteRenderer>(sprite, "Cover");
		gridCell.Cover.sprite = Sprite(CELL_SIZE);
		return cell;
	}

	/// <summary>
	/// The name is "Block " plus the enum name, so Sweeper.Types.Blue gives "Block Blue". The two
	/// type checks below are independent, so a script that is both kinds gets both sets of parts.
	/// </summary>
	static GameObject Block<T>(Sweeper.Types type) where T : Block
	{
		GameObject block = Engine.Prefab("Block " + type);
		T script = block.AddComponent<T>();
		script.Base = Child<SpriteRenderer>(block, "Base");
		if (script is SpecialBlock special)
		{
			special.TopArrow = Child<SpriteRenderer>(block, "Top Arrow");
			special.BotArrow = Child<SpriteRenderer>(block, "Bot Arrow");
			special.Anim = Child<Animation>(block, "Effect");
			// The Effect object holds the Animation and also a SpriteRenderer.
			special.Anim.gameObject.AddComponent<SpriteRenderer>();
			special.Particle = Child<ParticleSystem>(block, "Particle");
		}
		if (script is BlockPortal portal)
		{
			portal.ParticleIn = Child<ParticleSystem>(block, "Particle In");
			portal.ParticleOut = Child<ParticleSystem>(block, "Particle Out");
		}
		return block;
	}

	static GameObject BlockCount()
	{
		GameObject block = Block<BlockCount>(Sweeper.Types.Count);
		// GetComponent returns the script that Block<BlockCount> has just added, so no second
		// BlockCount is made.
		var count = block.GetComponent<BlockCount>();
		block.AddComponent<Animator>();
		count.Txt = Child<TextMesh>(block, "Txt");
		count.Txt.text = "0";
		count.Txt.gameObject.AddComponent<MeshRenderer>();
		// The eight compass arrows are created at zero scale, so none of them shows at start.
		foreach (string arrow in new[] { "N", "S", "E", "W", "NE", "NW", "SE", "SW" })
			Child<SpriteRenderer>(block, arrow).transform.localScale = Vector3.zero;
		return block;
	}

	static GameObject TextSelector(string name)
	{
		// Global calls this twice, once for the side lamp and once for the top lamp, which differ
		// only in name.
		GameObject lamp = Engine.Prefab(name);
		lamp.AddComponent<SpriteRenderer>();
		var selector = lamp.AddComponent<TextSelector>();
		selector.Glow = Child<SpriteRenderer>(lamp, "Glow");
		selector.TxtCanvas = Child<Canvas>(lamp, "Canvas");
		// Txt sits under the Canvas child and not directly under the lamp.
		selector.Txt = Child<Text>(selector.TxtCanvas.gameObject, "Txt");
		selector.Txt.text = "0";
		return lamp;
	}

	static GameObject Tutorial()
	{
		GameObject tutorial = Engine.Prefab("Tutorial");
		var dynamic = tutorial.AddComponent<TutorialDynamic>();
		GameObject canvas = Child(tutorial, "Canvas");
		canvas.AddComponent<Canvas>();
		dynamic.TutorialMessageObj = Rect(canvas, "Message");
		// The message starts hidden. Its Hint, Box and Button are still built beneath it.
		dynamic.TutorialMessageObj.SetActive(false);
		Child<Text>(dynamic.TutorialMessageObj, "Hint");
		Rect(dynamic.TutorialMessageObj, "Box").AddComponent<Image>();
		Rect(dynamic.TutorialMessageObj, "Button").AddComponent<Button>();
		dynamic.RestartDelay = 0.3f;
		return tutorial;
	}

	static GameObject RootFinger()
	{
		GameObject finger = Engine.Prefab("Root Finger");
		Child<Animator>(finger, "Finger");
		return finger;
	}

	/// <summary>
	/// The walker with its animators, claw and particles.
	/// </summary>
	public static GameObject Walker(string name)
	{
		// Player and CharacterAnimation sit on the root. The Body child carries both the animator
		// and the sprite, and the claw is stored as a bare Transform.
		GameObject walker = Engine.Prefab(name);
		walker.AddComponent<Player>();
		var animation = walker.AddComponent<CharacterAnimation>();
		animation.BodyAnimator = Child<Animator>(walker, "Body");
		animation.BodyAnimator.gameObject.AddComponent<SpriteRenderer>();
		// the events of the walker's clips
		animation.BodyAnimator.gameObject.AddComponent<AnimationAnchors>();
		animation.BroomAnimator = Child<Animator>(walker, "Broom");
		animation.NewClaw = Child(walker, "Claw").transform;
		animation.GlassParticle = Child<ParticleSystem>(walker, "Glass");
		animation.DustParticle = Child<ParticleSystem>(walker, "Dust");
		return walker;
	}

	/// <summary>
	/// A UI object: a child with a RectTransform.
	/// </summary>
	public static GameObject Rect(GameObject parent, string name)
	{
		// Child makes the object, and then a RectTransform is added so that UI layout can place
		// it.
		GameObject child = Child(parent, name);
		child.AddComponent<RectTransform>();
		return child;
	}
}
