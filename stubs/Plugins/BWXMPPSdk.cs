// Stands in for the BWXMPPSdk chat plug-in (namespace BWXMPPSdk.component): the game imports it and calls nothing in it.
namespace BWXMPPSdk.component
{
    // Only makes the namespace exist for the game's using lines.
    static class NamespaceHolder
    {
    }
}
