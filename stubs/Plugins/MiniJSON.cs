// Stands in for the Facebook SDK's MiniJSON namespace (Facebook.MiniJSON): the game imports it and calls nothing in it.
namespace Facebook.MiniJSON
{
    // Only makes the namespace exist for the game's using lines.
    static class NamespaceHolder
    {
    }
}
