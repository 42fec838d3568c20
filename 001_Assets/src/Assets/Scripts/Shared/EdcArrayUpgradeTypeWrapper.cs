public static class EdcArrayUpgradeTypeWrapper
{
    public static int LastValue = 10;
}
