// Stand-in for the namespace MEC (More Effective Coroutines (MEC)): the game only imports it ("using MEC;") and calls nothing in it.
namespace MEC
{
    internal static class NamespaceHolder
    {
    }
}
