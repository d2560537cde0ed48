// Stand-in for the localisation package's I2.Loc namespace: the game only imports it.
namespace I2.Loc
{
	internal static class Namespace
	{
	}
}
