// The tutorial scene (build index 3).
static class TutorialScene
{
	public static void Build()
	{
	}
}
