/*
 * Drives the recon reticule. Each frame it checks what the camera's centre ray hits for the
 * selected recon ability and sets a targeted flag, and firing uses that flag to launch the
 * ability. Changing the targeted state plays one reusable tween forward or backward: forward pulls
 * the four arrows in and turns them red, backward pushes them out and back to cyan. After a shot
 * the ability is disarmed, and a delayed call re-arms it while cooldownTimeRemaining counts down
 * over the same time.
 */
using UnityEngine;
using Matrix.Data;
using MatrixUtilities;
using DG.Tweening;

#pragma warning disable 649 // Never assigned to warning

public class ReconTargetReticule : GuiBase {

    public const int RECON_ABILITY_ONE_DAMAGE = 400;
    public const int RECON_ABILITY_ONE_AURIC_COST = 0;
    public const int RECON_ABILITY_TWO_AURIC_COST = 0;
    public const int RECON_ABILITY_TWO_NUM_PROJECTILES = 7;
    public const float RECON_ABILITY_TWO_STUN_DURATION = 20;
    public const int RECON_ABILITY_THREE_AURIC_COST = 0;
    protected tk2dBaseSprite sprite;
    MatchActor hitNavita;
    bool navitaTargeted = false;
    /// <summary>
    /// Cleared after every shot and set again by RearmStrike. Targeting requires it, so it also
    /// gates firing.
    /// </summary>
    public bool reconAbilityArmed = true;

    public tk2dSprite upArrow;
    public tk2dSprite downArrow;
    public tk2dSprite leftArrow;
    public tk2dSprite rightArrow;
    Tween mArrowTween;
    float mArrowLerpFactor;
    float OUT_DISTANCE = 27f;
    float IN_DISTANCE = 15f;

    /// <summary>
    /// Selects the ability by number, 1 to 3. A value of 0, set on enable, means none, and Update
    /// then does nothing.
    /// </summary>
    public float selectedReconAbility = 0;
    public float cooldownTimeRemaining = 0;

    protected override void Awake() {
        base.Awake();
        sprite = GetComponent<tk2dBaseSprite>();

        Reset();
    }

    public void Reset() {
        reconAbilityArmed = true;

        mArrowLerpFactor = OUT_DISTANCE;

        // create lock tween
        mArrowTween = DOTween.To(() => {
            return mArrowLerpFactor;
        }, (float x) => {
            mArrowLerpFactor = x;
        }, 0.0f, .25f).ChangeStartValue(1.0f, -1).SetAutoKill(false).Pause().OnUpdate(UpdateArrows);
    }

    private void OnEnable() {
        reconAbilityArmed = true;
        selectedReconAbility = 0;
    }

    void Update() {
        if (selectedReconAbility == 3) {
            HandleAbilityThree();
        } else if (selectedReconAbility == 1) {
            HandleAbilityOne();
        } else if (selectedReconAbility == 2) {
            HandleAbilityTwo();
        }
    }
    void FireReconAbility() {
        if (selectedReconAbility == 1) {
            FireReconAbilityOne();
        } else if (selectedReconAbility == 2) {
            FireReconAbilityTwo();
        } else if (selectedReconAbility == 3) {
            FireReconAbilityThree();
        }
    }

    void FireReconAbilityOne() {
        // No arm check here because targeting is only set true while armed.
        if (navitaTargeted) {
            TutorialManager.TriggerOnTutorialUseArAbility();
            ReconAbilityUsed(1);
            reconAbilityArmed = false;
            this.CallActionDelayed(RearmStrike, .3f);
            // Counts cooldownTimeRemaining linearly from 0.3 to 0 over the same 0.3 s as the
            // re-arm delay.
            DOTween.To(() => cooldownTimeRemaining, x => cooldownTimeRemaining = x, 0.0f, .3f).ChangeStartValue(.3f, -1).Play().SetEase(Ease.Linear);
            Singleton<Match>.Instance.FireLaser(hitNavita);
            // Portals lose 0.5% of max HP (for example, 10 of 2000), Scourgers lose half, and
            // anything else loses its full max HP.
            if (hitNavita is NavitaPortal) {
                hitNavita.TakeDamage((hitNavita.maxHp * (0.005f)));
            } else {
                if (hitNavita is Navita && ((Navita)hitNavita).defId == (int)Navitas.Scourger) {
                    hitNavita.TakeDamage((hitNavita.maxHp * (0.5f)));
                } else {
                    hitNavita.TakeDamage((hitNavita.maxHp));
                }
                // Both stats are counted only when the hit kills a non-portal target.
                if (hitNavita.IsDead()) {
                    Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_KILLED_BY_RECON_ABILITIES, 1);
                    Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_AFFECTED_BY_RECON_ABILITIES, 1);
                }
            }
        }
    }

    void FireReconAbilityTwo() {
        if (reconAbilityArmed && navitaTargeted) {
            Singleton<Match>.Instance.StartFlashbangBarrage(RECON_ABILITY_TWO_NUM_PROJECTILES);
            ReconAbilityUsed(2);
            reconAbilityArmed = false;
            // Ability two has a 10 s cooldown and ability three a 20 s one, each matched by its
            // countdown tween.
            this.CallActionDelayed(RearmStrike, 10f);
            DOTween.To(() => cooldownTimeRemaining, x => cooldownTimeRemaining = x, 0.0f, 10).ChangeStartValue(10, -1).Play().SetEase(Ease.Linear);
        }
    }

    void FireReconAbilityThree() {
        if (navitaTargeted) {
            Singleton<Match>.Instance.StrikeMissileBarrage(hitNavita);
            ReconAbilityUsed(3);
            reconAbilityArmed = false;
            this.CallActionDelayed(RearmStrike, 20f);
            DOTween.To(() => cooldownTimeRemaining, x => cooldownTimeRemaining = x, 0.0f, 20f).ChangeStartValue(20f, -1).Play().SetEase(Ease.Linear);
        }
    }

    void HandleAbilityOne() {
        UpdateReticule(0);
    }

    void HandleAbilityTwo() {
        // Ability two needs no aimed target: any visible navita within AR range counts, as long as
        // the ability is armed.
        if (reconAbilityArmed && Singleton<Match>.Instance.AnyNavitaVisibleAndWithinARRange()) {
            SetTargeted(true);
        } else {
            SetTargeted(false);
        }
    }

    void HandleAbilityThree() {
        UpdateReticule(0);
    }

    void UpdateReticule(int cost) {
        cost = 0;
        RaycastHit hit = ReticuleRaycasts();
        if (hit.collider != null) {
            hitNavita = hit.collider.GetComponent<MatchActor>();
            // A hit targets only when it has a MatchActor that is visible, energy covers the cost
            // and the ability is armed. A miss, or any failed check, untargets.
            if (hitNavita != null && hitNavita.IsVisible() && Singleton<Match>.Instance.curAuricEnergy >= cost && reconAbilityArmed) {
                SetTargeted(true);
            } else {
                SetTargeted(false);
            }
        } else {
            SetTargeted(false);
        }
    }

    private RaycastHit ReticuleRaycasts() {
        RaycastHit hit;
        // Casts from the main camera along its forward axis, up to AR_CULL_RANGE, against enemy
        // layers only.
        if (Helpers.DebugRaycast(new Ray(Camera.main.transform.position, Camera.main.transform.forward),
            out hit, GameManager.AR_CULL_RANGE, MatchMasks.enemies)) {
            return hit;
        }
        return hit;
    }

    void ReconAbilityUsed(int abilityNum) {
        // Abilities 1 to 3 map to slots 0 to 2. Each ability counts toward the per-match type
        // total only on its first use; for example, using 1, 1, then 3 gives 2.
        if (!Singleton<Match>.Instance.reconAbilitiesUsed[abilityNum - 1]) {
            Singleton<Match>.Instance.reconAbilitiesUsed[abilityNum - 1] = true;
            Singleton<Match>.Instance.numReconAbilitiesUsed++;
        }
        // Keeps the best per-mission type count, while the total-uses stat grows on every shot.
        Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MOST_TYPES_RECON_ABILITIES_USED_SINGLE_MISSION, Singleton<Match>.Instance.numReconAbilitiesUsed);
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.RECON_ABILITIES_USED, 1);
    }

    void UpdateArrows() {
        // A factor of 1 puts the arrows 27 units out in cyan; a factor of 0 pulls them in to 15
        // units in red.
        float dist = Mathf.Lerp(IN_DISTANCE, OUT_DISTANCE, mArrowLerpFactor);
        upArrow.transform.SetLocalPositionY(dist);
        downArrow.transform.SetLocalPositionY(-dist);
        rightArrow.transform.SetLocalPositionX(dist);
        leftArrow.transform.SetLocalPositionX(-dist);
        upArrow.color = Color.Lerp(Color.red, MatchColors.ClandestineCyan, mArrowLerpFactor);
        downArrow.color = Color.Lerp(Color.red, MatchColors.ClandestineCyan, mArrowLerpFactor);
        leftArrow.color = Color.Lerp(Color.red, MatchColors.ClandestineCyan, mArrowLerpFactor);
        rightArrow.color = Color.Lerp(Color.red, MatchColors.ClandestineCyan, mArrowLerpFactor);
    }

    void SetTargeted(bool targeted) {
        if (targeted) {
            navitaTargeted = true;
            // Playing forward drives the factor toward 0 (arrows in, red); playing backwards
            // returns it toward 1.
            mArrowTween.PlayForward();
        } else {
            navitaTargeted = false;
            mArrowTween.PlayBackwards();
        }
    }

    void RearmStrike() {
        reconAbilityArmed = true;
    }
}
