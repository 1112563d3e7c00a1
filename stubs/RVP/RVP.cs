// Stand-in for the namespace RVP (Randomation Vehicle Physics (RVP)): the game only imports it ("using RVP;") and calls nothing in it.
namespace RVP
{
    internal static class NamespaceHolder
    {
    }
}
