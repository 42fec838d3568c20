public static class InAppPurchaseType
{
    public const string UnlockSpitfire = "com.example.clandestine.unlockspitfire";
}
