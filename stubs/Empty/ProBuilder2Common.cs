// Stand-in for the ProBuilder2.Common namespace (the game only imports it): a placeholder so `using ProBuilder2.Common;` compiles.
namespace ProBuilder2.Common
{
	internal class Placeholder
	{
	}
}
