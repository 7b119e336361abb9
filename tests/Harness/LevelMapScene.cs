// The level map scene (build index 1).
static class LevelMapScene
{
	public static void Build()
	{
	}
}
