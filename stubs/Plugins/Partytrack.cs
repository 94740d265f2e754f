// Stand-in for the Partytrack install-tracking SDK (static class Partytrack): a no-op.
public static class Partytrack
{
    public static void start(int appId, string appKey) { }
}
