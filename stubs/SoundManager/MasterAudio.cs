// Stand-in for the MasterAudio namespace (DarkTonic.MasterAudio): the game only names it in a using directive, so
// it holds one empty placeholder type.
namespace DarkTonic.MasterAudio
{
	internal static class Placeholder { }
}
