// Stand-in for the Tacticsoft namespace (the game only imports it): a placeholder so `using Tacticsoft;` compiles.
namespace Tacticsoft
{
	internal class Placeholder
	{
	}
}
