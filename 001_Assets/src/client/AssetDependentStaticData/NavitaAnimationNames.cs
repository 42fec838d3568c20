// dynamically created animation names



public static class NavitaAnimationNames {
	/// <summary>
	/// Passed to Animator SetBool or SetTrigger, so each must match the controller's parameter name
	/// exactly.
	/// </summary>
	public static string Stunned = "Stunned";
	public static string Dead = "Dead";
	public static string Fire = "Fire";
	public static string Fire2 = "Fire2";
	public static string Blink="Blink";
	public static string Suicide="Suicide";
	public static string Burst="Burst";
}
