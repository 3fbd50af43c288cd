// Stands in for the Partytrack install-tracking plug-in: nothing is tracked or sent.
public static class Partytrack
{
    public static void start(int app_id, string app_key)
    {
    }
}
