// Stand-in for the namespace PostFX (a plugin that is not present): the game only imports it ("using PostFX;") and calls nothing in it.
namespace PostFX
{
    internal static class NamespaceHolder
    {
    }
}
