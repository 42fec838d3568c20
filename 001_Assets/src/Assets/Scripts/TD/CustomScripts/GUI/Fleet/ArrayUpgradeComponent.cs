/*
 * Drives one row of the array upgrade screen: it shows an upgrade's name, next cost, effect text
 * and level ticker, and it performs the purchase. SetEdcArrayUpgradeDef must be called first,
 * because SoldOut, CanPurchase, Upgrade and UpdateUI all dereference the stored definition and its
 * data. After a purchase the row re-reads numPurchased from the same data object and redraws
 * itself.
 */
using UnityEngine;
using DG.Tweening;

#pragma warning disable 649 // Never assigned to warning

public class ArrayUpgradeComponent : MonoBehaviour {

    const float TWEEN_DURATION = 0.2f;

    public tk2dTextMesh upgradeLabel;

    public tk2dUIItem upgradeButton;
    public tk2dTextMesh upgradeButtonText;
    public tk2dTextMesh upgradeButtonSoldOutLabel;

    public tk2dTextMesh upgradeBonusValueLabel;

    public tk2dUIExtIndicator upgradeTicker;

    public tk2dUIUpDownButton upDownButton;

    public tk2dSprite nanosIcon;

    /// <summary>
    /// The definition and its purchase-count data. The data reference is taken from the definition
    /// once, in SetEdcArrayUpgradeDef, and is read from there afterwards.
    /// </summary>
    private DefEdcArrayUpgrade mEdcArrayUpgradeDef;
    private DataEdcArrayUpgrade mEdcArrayupgradeData;

    private tk2dBaseSprite mUpgradeButtonUpSprite;

    private void Awake() {
        LocateObjects();
    }

    /// <summary>
    /// Caches the "ButtonGraphicUp" child sprite of the upgrade button, which UpdateUI recolours to
    /// show availability.
    /// </summary>
    private void LocateObjects() {
        mUpgradeButtonUpSprite = upgradeButton.transform.Find("ButtonGraphicUp").GetComponent<tk2dBaseSprite>();
    }

    public bool SoldOut() {
        return mEdcArrayUpgradeDef.SoldOut();
    }

    public void SetEdcArrayUpgradeDef(DefEdcArrayUpgrade edcArrayUpgradeDef) {
        mEdcArrayUpgradeDef = edcArrayUpgradeDef;
        mEdcArrayupgradeData = mEdcArrayUpgradeDef.edcArrayUpgradeData;
        // The ticker shows the next level, one above the purchase count; for example, 2 upgrades
        // bought gives level 3.
        upgradeTicker.ChangeLevel(mEdcArrayupgradeData.numPurchased + 1);
        UpdateUi();
    }

    public void Upgrade() {
        // Marks the upgrade-array tutorial as done on the first purchase; the check keeps later
        // purchases from setting the flag again.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE)) {
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE);
        }
        Singleton<PlayerDataManager>.Instance.PurchaseEdcArrayUpgrade(mEdcArrayUpgradeDef);
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.ARRAY_UPGRADES_PURCHASED, 1);
        // Checked after the purchase, so the fully-upgraded stat counts the purchase that sold the
        // upgrade out.
        if (mEdcArrayUpgradeDef.SoldOut()) {
            Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.ARRAY_STATS_FULLY_UPGRADED, 1);
        }
        upgradeTicker.ChangeLevel(mEdcArrayupgradeData.numPurchased + 1);
        Singleton<PlayerDataManager>.Instance.SaveData();
        Singleton<AnalyticsManager>.Instance.UnityLogArrayUpgradePurchased(Singleton<DefDataManager>.Instance.GetEdcArrayDef(mEdcArrayUpgradeDef.edcArrayDefId),mEdcArrayUpgradeDef);
        UpdateUi();
    }

    /// <summary>
    /// Cost is indexed by how many have already been bought, matching the price UpdateUI shows.
    /// Upgrade itself does not consult this check.
    /// </summary>
    public bool CanPurchase() {
        int cost = mEdcArrayUpgradeDef.GetCost(mEdcArrayupgradeData.numPurchased);
        return Singleton<PlayerDataManager>.Instance.CanAfford(cost) && !SoldOut();
    }

    public void UpdateUi() {
        // The tk2dUIItem stays enabled in every state. Availability is shown instead through
        // upDownButton, the button colour, and whether the button or the sold-out label is active.
        upgradeButton.enabled = true;

        upgradeLabel.text = mEdcArrayUpgradeDef.name;

        // Sold out: hide the buy button and bonus text and show the sold-out label instead. The
        // ticker is not refreshed on this branch.
        if (mEdcArrayUpgradeDef.SoldOut()) {
            Color disabledColor = new Color(0.25f, 0.25f, 0.25f);
            upDownButton.enabled = false;
            mUpgradeButtonUpSprite.SetColor(disabledColor);
            upgradeBonusValueLabel.gameObject.SetActive(false);
            upgradeButton.gameObject.SetActive(false);
            upgradeButtonSoldOutLabel.gameObject.SetActive(true);

        } else {
            upgradeButton.gameObject.SetActive(true);
            upgradeButtonSoldOutLabel.gameObject.SetActive(false);

            int cost = mEdcArrayUpgradeDef.GetCost(mEdcArrayupgradeData.numPurchased);

            upgradeButtonText.text = cost.ToString();

            upgradeBonusValueLabel.gameObject.SetActive(true);
            upgradeBonusValueLabel.text = mEdcArrayUpgradeDef.GetEffectDescription(mEdcArrayupgradeData.numPurchased);

            // Affordable rows get the cyan button and an active up/down button. Unaffordable rows
            // keep the cost visible but greyed and inert.
            if (Singleton<PlayerDataManager>.Instance.CanAfford(cost)) {
                upDownButton.enabled = true;
                mUpgradeButtonUpSprite.SetColor(MatchColors.ClandestineCyan);
            } else {
                Color disabledColor = new Color(0.25f, 0.25f, 0.25f);
                upDownButton.enabled = false;
                mUpgradeButtonUpSprite.SetColor(disabledColor);
            }

            upgradeTicker.ChangeLevel(mEdcArrayupgradeData.numPurchased + 1);
        }
    }
}
