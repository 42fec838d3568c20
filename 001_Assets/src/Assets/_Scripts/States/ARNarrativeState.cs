using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
   /// handle state machine specific to AR intro/outro
   /// </summary>
public class ARNarrativeState : IState
{
    /// <summary>
    /// Measured between the camera's forward vector and the direction to the nuncio, so 40 allows a
    /// cone 80 degrees wide.
    /// </summary>
    private const float LOOKING_AT_ANGLE_THRESHOLD = 40.0f;
    private const float MINIMUM_LOOK_TIME_TO_TRIGGER_SEQUENCE_IN_SECONDS = 2.0f;
    /// <summary>
    /// Each LookTime call adds this fixed amount whatever time really passed, so the look time only
    /// matches seconds because callers poll once per second.
    /// </summary>
    private const float LOOK_TIME_INCREMENT_IN_SECONDS = 1f;
    private const float DISTANCE_FROM_CAMERA = 8.0f;
    private const float NUNCIO_SCALE = 1.5f;
    private const string NUNCIO_PREFAB_NAME = "Nuncio";
    private const string HUD_PREFAB = "tk2dCameraARIntroHud";
    private const string NUNCIO_NAME = "Nuncio";
    private const string TEXT_MESSAGE_PREFAB = "TextMessageNotification";
    private const float NUNCIO_ANGLE_MOVEMENT = 60.0f;
    private const float FADE_OUT_DURATION = 1f;

    private IEnumerator narrativeCoroutine;

    private bool isLookAtCamera = true;
    private float MoveSpeed = 2f;
    private float TurnSpeed = 5f;

    private Vector3 nuncioTarget = Vector3.zero;
    private Vector3 nuncioOffset = Vector3.zero;
    /// <summary>
    /// Keeps the nuncio 1 unit below whatever target it is moving to.
    /// </summary>
    private Vector3 constantOffset = Vector3.up * -1f;
    private Quaternion nuncioDesiredCustomRotation = Quaternion.identity;

    private StateMachine runner;

    private bool isComplete;
    private bool canSkip;
    private bool isSkipped; // early quit

    private GameObject quadBlocker;
    private Color quadColor = Color.black;

    private Nuncio nuncioReference;
    private GameObject nuncio;
    private ARNarrativeIntroHud tk2dHud;
    private bool isEndGameSequence;

    private float consecutiveTimeLookingAtNuncio = 0f;
    
    /// <summary>
    /// called whenever we come back to choose your dog state
    /// </summary>
    public void SetupARNarrativeState()
    {
        MetaioManager.StartMetaio();
        MetaioManager.ClearCalibration();
        // The narrative starts only once calibration fires startScene; before that the nuncio just
        // hangs where Enter placed it.
        MetaioManager.RegisterCalibrateHandler(startScene);
        Singleton<MetaioManager>.Instance.origin.isRelativePositioning = false;
        var hudNeedsEnabled = false;

        //always recreate hud + render camera for each time we come back to this state
        if (tk2dHud != null)
        {
            //find nunico offscreen indicator in the ui and let it track the virtual one in the home state
            if (nuncio != null && tk2dHud != null)
            {
                tk2dHud.nuncioOffscreenIndicator.followTransform = nuncio.transform;
                tk2dHud.nuncioOffscreenIndicator.gameObject.SetActive(true);
            }
            hudNeedsEnabled = true;
        }
        
        enableCameras();
        if (hudNeedsEnabled)
        {
            tk2dHud.OnEnable();
        }

        // if under editor, early calibration wouldn't be called, so we use this to simulate one
        if (Application.isEditor)
        {
            // The editor never calibrates on its own, so this fakes a calibration 2 seconds in to
            // start the scene.
            runner.CallActionDelayed(MetaioManager.Calibrated, 2f);
        }
    }

    public void BackgroundARNarrativeState()
    {
        GameStateMachine.Instance.mainCamera.tag = "MainCamera";
        GameStateMachine.Instance.mainCamera.gameObject.SetActive(true);
        
        // necessary to avoid metaio rendering debug on the ar camera
        MetaioManager.StopMetaio();
        
        tk2dHud.HideArInstructionAndKillTweens();

        // This ends the running narrative; the next calibration runs startScene again, which
        // builds a fresh coroutine from the first step.
        runner.StopAllCoroutines();
        NarrativeManager.HideAnyVisibleMessages();
    }

    public void Enter(StateMachine runner)
    {
        Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(false);

        isComplete = false;
        isSkipped = false; // do not skip if all required steps are achieved
        isEndGameSequence = false;

        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE))
        {
            // first tutorial hasn't played so use default state
        }
        else if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_READY) && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_COMPLETE))
        {
            //outro is ready and hasn't played, so show outro
            isEndGameSequence = true;
        }
        else
        {
            //if nothing to do in this state, trigger immediate jump to wherever it should go
            isSkipped = true;
            // Returns before runner is stored or any object is made, so Update sees a null nuncio
            // and leaves to Operations on its first frame.
            return;
        }

        this.runner = runner;
        Singleton<DragMap>.Instance.OnCancelDrag = handleCancelDrag;
        Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(false);
        nuncio = UnityEngine.Object.Instantiate(Resources.Load(NUNCIO_PREFAB_NAME)) as GameObject;
        // Spawned 8 units above the camera, with the target set to that spot so it stays put until
        // a scene moves it.
        nuncio.gameObject.transform.position = Camera.main.transform.position + Vector3.up * DISTANCE_FROM_CAMERA;
        nuncio.gameObject.transform.localScale = Vector3.one * NUNCIO_SCALE;
        isLookAtCamera = true;
        nuncioTarget = nuncio.gameObject.transform.position;
        nuncioReference = nuncio.GetComponent<Nuncio>();
        
        //quad covers everything behind to black them out
        quadBlocker = GameObject.CreatePrimitive(PrimitiveType.Quad);
        quadBlocker.transform.localScale = Vector3.one * 5f;
        quadBlocker.transform.position = Vector3.zero;
        quadBlocker.transform.parent = null;
        quadBlocker.GetComponent<Renderer>().material = Resources.Load("UnlitAlpha") as Material;
        // The black quad stays hidden until sceneEnd turns it on.
        quadBlocker.GetComponent<Renderer>().enabled = false;
        
        // camera related
        SetupARNarrativeState();
    }

    private void setQuadColor(float val)
    {
        // Only alpha changes; the colour stays black.
        quadColor.a = val;
        quadBlocker.GetComponent<Renderer>().material.color = quadColor;
    }


    private void startScene()
    {
        //this is ducking the music because we use this same playlist intro and outro
        DarkTonic.MasterAudio.PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_DUCKED_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);
        
        //fire scene coroutine
        if (!isEndGameSequence)
        {
            narrativeCoroutine = scene1_start();
        }
        else
        {
            narrativeCoroutine = scene2_start();
        }
        runner.StartCoroutine(narrativeCoroutine);
        
        // Cleared again in Exit.
        Singleton<InputManager>.Instance.SetClickShield(true);
    }

    #region helpers

    private bool handleCancelDrag()
    {
        //say true so we can't drag this away
        return true;
    }

    void enableCameras()
    {
        SetCameras(true);
        canSkip = true;
    }

    #endregion

    #region scene2

    private IEnumerator scene2_start()
    {
        // disable dog icon
        tk2dHud.nuncioOffscreenIndicator.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        //get initial position, then find the clamped position so the nuncio will center itself within that view but not move up or down
        var sceneCameraStartingForwardDirection = MathHelpers.ForwardClampY(Camera.main.transform.forward);
        // The direction is captured once; unlike scene 1, the wait loop below does not re-aim the
        // nuncio at the current view.
        nuncioTarget = Camera.main.transform.position + sceneCameraStartingForwardDirection * DISTANCE_FROM_CAMERA;

        yield return new WaitForSeconds(1f);

        //when we arrive, turn on dog icon so we can see if we are looking in its general direction
        tk2dHud.nuncioOffscreenIndicator.followTransform = nuncio.transform;
        tk2dHud.nuncioOffscreenIndicator.gameObject.SetActive(true);

        while (!IsLookingAt())
        {
            // wait until we look at this
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(1f);

        yield return runner.StartCoroutine(scene2_Dialogue());

        //start looking away
        isLookAtCamera = false;
        
        //look to side of tutorial
        Vector3 towardsNuncio = sceneCameraStartingForwardDirection * 100f;
        nuncioTarget = towardsNuncio;

        // desired goal so we can rotate forward-direction to sceneCameraFacingDirection
        // plus 180 so its back towards us as it moves away
        nuncioDesiredCustomRotation = Quaternion.LookRotation((nuncioTarget - Camera.main.transform.position).normalized, Vector3.up) * Quaternion.Euler(0f, 180, 0f);

        MoveSpeed = 0.5f;
        SoundEffect.Play("nuncio_move");

        tk2dHud.signalText.text = Localization.Get("ArStaticLostText");

        yield return runner.StartCoroutine(sceneEnd());
    }
    
    private IEnumerator sceneEnd()
    {
        //return music to normal volume
        DarkTonic.MasterAudio.PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_NORMAL_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);
        
        //fade out as we finish
        setQuadColor(1f);
        // Alpha is set to 1 before the quad is shown, so the screen goes straight to black rather
        // than fading.
        quadBlocker.GetComponent<Renderer>().enabled = true;
        tk2dHud.FadeInStatic();

        if (!isEndGameSequence)
        {
            //intro narrative has a sequence
            runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_10"), 0.5f, true));
        }
        
        // The intro's final message runs alongside this wait and is not awaited.
        yield return new WaitForSeconds(2.1f);

        handleComplete();
    }
    
        private IEnumerator scene2_Dialogue()
    {
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArOutro_1"), 0.5f, true));
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArOutro_3"), 0.5f, true));
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArOutro_4"), 0.5f, true));
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArOutro_5"), 0.5f, true));
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArOutro_6"), 0.5f, true));
    }

    #endregion

    #region scene1

    private IEnumerator scene1_start()
    {
        yield return new WaitForSeconds(1f);
        // Placed 8 units ahead of the camera at the same height, since the forward direction is
        // clamped on Y.
        nuncioTarget = Camera.main.transform.position + MathHelpers.ForwardClampY(Camera.main.transform.forward) * DISTANCE_FROM_CAMERA;

        while (!IsLookingAt())
        {
            // wait until we look at this
            nuncioTarget = Camera.main.transform.position + MathHelpers.ForwardClampY(Camera.main.transform.forward) * DISTANCE_FROM_CAMERA;
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(1f);

        // show only after we locate the dog the first time
        tk2dHud.nuncioOffscreenIndicator.followTransform = nuncio.transform;
        tk2dHud.nuncioOffscreenIndicator.gameObject.SetActive(true);
        
        //in the tutorial, the movements are computed from the players initial view as points 60+ degrees in either direction
        var clampedTowardsOriginalTarget = MathHelpers.ForwardClampY(Camera.main.transform.forward);
        Quaternion towardsNuncio = Quaternion.LookRotation(clampedTowardsOriginalTarget, Vector3.up);

        // At 60 degrees off the view these points lie outside the 40 degree look cone, so the
        // player has to turn to find the nuncio again.
        Vector3 leftDestinationPoint = Camera.main.transform.position + (towardsNuncio * Quaternion.Euler(0, -NUNCIO_ANGLE_MOVEMENT, 0) * Vector3.forward * DISTANCE_FROM_CAMERA);
        Vector3 rightDestinationPoint = Camera.main.transform.position + (towardsNuncio * Quaternion.Euler(0, NUNCIO_ANGLE_MOVEMENT, 0) * Vector3.forward * DISTANCE_FROM_CAMERA);

        yield return runner.StartCoroutine(nuncioFirst());

        // next direction movement

        nuncioTarget = rightDestinationPoint;
        SoundEffect.Play("nuncio_move");

        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_3"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);

        while (!IsLookingAt())
        {
            // wait until we look at this
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(0.1f);

        yield return runner.StartCoroutine(nuncioSecond());

        nuncioTarget = leftDestinationPoint;
        SoundEffect.Play("nuncio_move");

        // Pushes the target 8 units further along the original view; Update decays the offset,
        // keeping about 36% after one second at 60 fps, so the nuncio curves in to the left point.
        nuncioOffset = clampedTowardsOriginalTarget * DISTANCE_FROM_CAMERA;

        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_5"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);

        while (!IsLookingAt())
        {
            // wait until we look at this
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(1f);


        yield return runner.StartCoroutine(nuncioThird());

        tk2dHud.arInstructionBg.gameObject.SetActive(false);
        tk2dHud.signalText.text = Localization.Get("ArStaticLostText");

        yield return new WaitForSeconds(0.1f);

        yield return runner.StartCoroutine(sceneEnd());
    }

    private IEnumerator nuncioFirst()
    {
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_1"), 0.5f, true));

        yield return new WaitForSeconds(0.1f);

        //scanner effect, by turning on/off these meshes just one time
        nuncioReference.scannerRenderer.gameObject.SetActive(true);
        SoundEffect.Play("nuncio_scan");
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_2"), 0.5f, true));
        nuncioReference.scannerRenderer.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator nuncioSecond()
    {
        //scanner effect, by turning on/off these meshes just one time
        nuncioReference.scannerRenderer.gameObject.SetActive(true);
        SoundEffect.Play("nuncio_scan");
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_4"), 0.5f, true));
        nuncioReference.scannerRenderer.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator nuncioThird()
    {
        //scanner effect, by turning on/off these meshes just one time
        nuncioReference.scannerRenderer.gameObject.SetActive(true);
        SoundEffect.Play("nuncio_scan");
        yield return new WaitForSeconds(2.0f);
        nuncioReference.scannerRenderer.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_6"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_7"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_8"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);
        yield return runner.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(new DialogueSegment("ArTutorial_9"), 0.5f, true));
        yield return new WaitForSeconds(0.1f);
    }

    #endregion

    #region Looking At helpers
    /// <summary>
    /// helper to determine if we have been looking at the nuncio long enough to determine our new pathing point
    /// </summary>
    bool IsLookingAt()
    {
        // With one increment per poll, the third consecutive facing check gives 3 > 2, so about
        // two seconds of steady looking.
        return LookTime() > MINIMUM_LOOK_TIME_TO_TRIGGER_SEQUENCE_IN_SECONDS;
    }

    float LookTime()
    {
        if (isFacingNuncio())
        {
            consecutiveTimeLookingAtNuncio += LOOK_TIME_INCREMENT_IN_SECONDS;
        }
        else
        {
            // The counter is not reset when a wait succeeds, so a following wait loop passes on
            // its first check if the camera is still facing the nuncio.
            consecutiveTimeLookingAtNuncio = 0f;
        }

        return consecutiveTimeLookingAtNuncio;
    }

    bool isFacingNuncio()
    {
        // A missing camera or nuncio counts as not facing and so resets the look time.
        if (Camera.main == null || nuncio == null)
        {
            return false;
        }

        var angle = Vector3.Angle(
            Camera.main.transform.forward,
            (nuncio.transform.position - Camera.main.transform.position).normalized);
        return angle <= LOOKING_AT_ANGLE_THRESHOLD;
    }
    #endregion
    
    void handleComplete()
    {
        // This runs inside the narrative coroutine through sceneEnd, so it stops the outer
        // coroutine that called it.
        runner.TryStopCoroutine(narrativeCoroutine);

        if (isEndGameSequence)
        {
            //for end game
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_COMPLETE);
        }
        else
        {
            //for intro
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE);
        }

        // The flag is saved at once so the sequence does not replay after a restart.
        Singleton<PlayerDataManager>.Instance.SaveData();

        GameObject.Destroy(nuncio);
        // Update now returns Operations; the destroyed nuncio compares equal to null there, so it
        // is no longer moved.
        isComplete = true;
    }
    
    #region cameras
        
    void SetCameras(bool arEnabled)
    {
        // The HUD is created lazily and only when turning AR on.
        if (arEnabled && tk2dHud == null)
        {
            //create ar overlay
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(HUD_PREFAB)) as GameObject;
            tk2dHud = obj.GetComponent<ARNarrativeIntroHud>();
            tk2dHud.transform.position = Vector3.zero;
        }

        if (tk2dHud != null)
        {
            tk2dHud.gameObject.SetActive(true);
        }
        
        if (Singleton<MetaioManager>.HasPrivateInstance())
        {
            // Only one camera carries the MainCamera tag, so Camera.main resolves to the AR camera
            // while AR is on.
            Singleton<MetaioManager>.Instance.metaioCamera.GetComponent<Camera>().tag = arEnabled ? "MainCamera" : "NULL";
        }

        GameStateMachine.Instance.mainCamera.tag = !arEnabled ? "MainCamera" : "NULL";
        GameStateMachine.Instance.mainCamera.gameObject.SetActive(!arEnabled);
    }

    #endregion

    /// <summary>
    /// breakdown for home state
    /// </summary>
    public void Exit()
    {
        if (tk2dHud != null)
        {
            tk2dHud.nuncioOffscreenIndicator.gameObject.SetActive(false);
            tk2dHud.nuncioOffscreenIndicator.followTransform = null;
            tk2dHud.HideArInstructionAndKillTweens();
            // The destroyed HUD then compares equal to null, so the next SetCameras(true) makes a
            // new one.
            GameObject.Destroy(tk2dHud.gameObject);
            // The quad and the camera reset are tied to the HUD check, so a skipped entry with no
            // HUD leaves both untouched.
            GameObject.Destroy(quadBlocker);
            
            SetCameras(false);
        }

        // necessary to avoid metaio rendering debug on the ar camera
        if (Singleton<MetaioManager>.HasPrivateInstance())
        {
            MetaioManager.UnregisterCalibrateHandler(startScene);
            MetaioManager.StopMetaio();
        }

        Singleton<DragMap>.Instance.OnCancelDrag = null;
        // The marker was hidden in Enter, even on the skip path, so it is always turned back on
        // here.
        Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(true);
        Singleton<InputManager>.Instance.SetClickShield(false);
    }

    /// <summary>
    /// if our action states the state has finished, we return a jump to the next state or a change in display mode
    /// </summary>
    /// <returns>choose next dog state</returns>
    public int Update(float delta)
    {
        if (nuncio != null)
        {
            // move nuncio towards target
            nuncio.transform.position = Vector3.Lerp(nuncio.transform.position, nuncioTarget + nuncioOffset + constantOffset, Time.deltaTime * MoveSpeed);

            if (isLookAtCamera)
            {
                nuncio.transform.LookAt(Camera.main.transform.position);
                // LookAt points +Z at the camera; the 180 degree yaw turns -Z towards it instead.
                nuncio.transform.rotation *= Quaternion.Euler(0f, 180, 0f);
            }
            else
            {
                // smoothly maintain rotation otherwise
                nuncio.transform.rotation = Quaternion.Lerp(nuncio.transform.rotation, nuncioDesiredCustomRotation, Time.deltaTime * TurnSpeed);
            }

            // Shrinks by a factor of (1 - deltaTime) per frame, so roughly 36% is left after one
            // second at 60 fps.
            nuncioOffset = Vector3.Lerp(nuncioOffset, Vector3.zero, Time.deltaTime);
        }

        if (isComplete || isSkipped)
        {
            return GameStateType.Operations;
        }

        return GameStateType.None;
    }
}
