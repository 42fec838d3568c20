using System;

public static class EventManager
{
    public delegate void VoidDelegate();

    public static event VoidDelegate OnLastPopupDismissed, OnMapZoomed, OnNavitaBaseDestroyed, OnPulsarPlaced, OnPulsarRepaired, OnPulsarDisabled, OnPulsarRecievedDamage;
    public static event Action<bool, int> OnAllowArraySale, OnAllowPulsarRepair, OnAllowPulsarSale;
    public static event Action<bool> OnPulsarAggroToggled, OnTriggerFPSCounter, OnTriggerGlitchiness;
    public static event Action<bool, int, bool, BuffStats> OnShowEdcArrayDetails;
    public static event Action<string> OnShowReminderMessage;
    public static event Action<ViewModeType> OnMatchSwitchViewMode;
    public static event Action<int> OnEnemyReachedPathEnd, OnAuricEnergyTick;

    public static void TriggerLastPopupDismissed() => OnLastPopupDismissed?.Invoke();
    public static void TriggerMapZoomed() => OnMapZoomed?.Invoke();
    public static void TriggerNavitaBaseDetroyed() => OnNavitaBaseDestroyed?.Invoke();
    public static void TriggerPulsarPlaced() => OnPulsarPlaced?.Invoke();
    public static void TriggerPulsarRepaired() => OnPulsarRepaired?.Invoke();
    public static void TriggerPulsarDisabled() => OnPulsarDisabled?.Invoke();
    public static void TriggerPulsarRecievedDamage() => OnPulsarRecievedDamage?.Invoke();
    public static void TriggerAllowArraySale(bool allow, int value) => OnAllowArraySale?.Invoke(allow, value);
    public static void TriggerAllowPulsarRepair(bool allow, int value) => OnAllowPulsarRepair?.Invoke(allow, value);
    public static void TriggerAllowPulsarSale(bool allow, int value) => OnAllowPulsarSale?.Invoke(allow, value);
    public static void TriggerPulsarAggroToggled(bool aggro) => OnPulsarAggroToggled?.Invoke(aggro);
    public static void TriggerFPSCounter(bool visible) => OnTriggerFPSCounter?.Invoke(visible);
    public static void TriggerGlitchiness(bool active) => OnTriggerGlitchiness?.Invoke(active);
    public static void TriggerShowEdcArrayDetails(bool show, int defId, bool showOnRightSide = false, BuffStats buffStats = null) => OnShowEdcArrayDetails?.Invoke(show, defId, showOnRightSide, buffStats);
    public static void TriggerShowReminderMessage(string text) => OnShowReminderMessage?.Invoke(text);
    public static void TriggerMatchSwitchViewMode(ViewModeType mode) => OnMatchSwitchViewMode?.Invoke(mode);
    public static void TriggerEnemyReachedPathEnd(int damage) => OnEnemyReachedPathEnd?.Invoke(damage);
    public static void TriggerAuricEnergyTick(int amount) => OnAuricEnergyTick?.Invoke(amount);
}
