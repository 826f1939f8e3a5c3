/*
 * Drives a circular carousel of chef characters on the main menu, one page per restaurant, along
 * with the buttons under it. Drags, swipes and taps on the side chefs change selectedPage, and
 * GoToScreen tweens the float pagePos toward it. Every position change goes through
 * SetContentAnchoredPosition, which keeps chef instances for the five pages around the rounded
 * position and lays them out between the characterPositions slots. Each move restarts
 * scenarioTimer, and Update commits the wrapped page to GeneralStats and GameControl only after
 * the timer runs out with no drag active. Initialize must run before any drag or tween, because it
 * sets screenCount, which all page wrapping divides by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Receives drag and click events from the EventSystem for the object it is attached to.
/// </summary>
public class MainMenuController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler , IPointerClickHandler
{
    /// <summary>
    /// Set in Awake to the last instance that ran it, so other code reaches the carousel through
    /// it.
    /// </summary>
    public static MainMenuController instance;

    /// <summary>
    /// Maximum time in seconds after drag start for a gesture to still count as a swipe.
    /// </summary>
    public float swipeTime = 0.5f;
    /// <summary>
    /// Compared with the horizontal screen-pixel displacement since drag start, not with a rate.
    /// </summary>
    public int swipeVelocityThreshold = 50;
    /// <summary>
    /// Displacement above which a swipe may jump two pages when skipScreen is set.
    /// </summary>
    public int skipScreenVelocityThreshold = 250;
    public float tweenTime = 0.5f;
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;

    /// <summary>
    /// Set by BlockButtons and cleared by EnableButtons; while it is true, Ready and
    /// ReadyBottomPanel return false.
    /// </summary>
    public static bool lockedInterface = false;

    public RectTransform swipeArea;
    /// <summary>
    /// Slot markers read at indices 0 to 4, with index 2 as the centre, 1 left of it and 3 right of
    /// it. Layout lerps chefs between them, and the absolute world x of slot 0 serves as one page
    /// width.
    /// </summary>
    public Transform[] characterPositions;
    public bool skipScreen;

    public GameObject playButton, unlockButton;
    public Image playButtonImage;
    public Sprite normalPlayButton, lockedPlayButton;
    public Text unlockButtonText;

    public Transform chefsContainer;
    [HideInInspector] public bool dragging = false;      
    /// <summary>
    /// Set back to true on every carousel move or tap; only ActualSelectedChef sets it false, when
    /// it finds the selected chef.
    /// </summary>
    public static bool unknownChef = true;
    /// <summary>
    /// While true, page crossings in SetContentAnchoredPosition play no tick sound.
    /// </summary>
    public static bool avoidSFX = true;

    public float animStartPos;
    public static bool finishedAnimation = false;

    /// <summary>
    /// Compared with the current chef index in EnableButtons to decide whether the share gem shows.
    /// </summary>
    public static int newScenario = -1;

    /// <summary>
    /// Screen-space pointer position at drag start, used by SwipeValidator.
    /// </summary>
    private Vector2 dragStartPos;
    /// <summary>
    /// World-space pointer position at drag start; DragContent measures the drag distance from it.
    /// </summary>
    private Vector2 pointerStartLocalCursor;
    private float startTime;
    private bool isSwipe;
    /// <summary>
    /// Screen-pixel displacement from drag start, refreshed on each drag event; the sign of its x
    /// picks the swipe direction.
    /// </summary>
    private Vector2 velocity;

    /// <summary>
    /// Fractional carousel position. Page n sits centred at pagePos n, and values between pages
    /// mean a move is in progress. It is never wrapped.
    /// </summary>
    private float pagePos = 0;
    /// <summary>
    /// Counts down from scenarioDelay after each move; while it is positive, the selection is not
    /// committed.
    /// </summary>
    private float scenarioTimer = 0.0f;
    public float scenarioDelay;

    /// <summary>
    /// Target page, unbounded in both directions. It is wrapped with mod(selectedPage, screenCount)
    /// wherever a real restaurant index is needed.
    /// </summary>
    public int selectedPage = 0;

    private int screenCount;
    /// <summary>
    /// Position passed to the previous layout call; comparing it with the new one picks the spawn
    /// side and decides the tick sound.
    /// </summary>
    private float lastPos;
    /// <summary>
    /// False while a drag is in progress, so the release is not taken as a tap.
    /// </summary>
    private bool canBeClick = true;
    private List<int> charactersSpawnedAux = new List<int>(6);
    private List<int> charactersSpawnedToRemoveAux = new List<int>(6);
    /// <summary>
    /// Live chef instances, keyed by wrapped page index.
    /// </summary>
    private List<Tuple<int,ChefController>> spawnedCharacters = new List<Tuple<int, ChefController>>(6);
    /// <summary>
    /// The same instances arranged left to right on each layout, so list position i maps to slot i.
    /// </summary>
    private List<Tuple<int, ChefController>> orderedSpawnedCharacters = new List<Tuple<int, ChefController>>(6);

    public static bool firstTimeLock = false;
    /// <summary>
    /// Set by EnableButtons when the locked restaurant's price is affordable; makes Update pulse
    /// the unlock button.
    /// </summary>
    bool unlockButtonBlink = false;

    public GameObject shareButton;
    public GameObject leaderboardButton;
    public Image shareGem;
    public Image shareIcon;

    /// <summary>
    /// Slides the local y of chefsContainer from animStartPos to 0 over 0.67 s, and names
    /// AllowInteraction as the completion callback.
    /// </summary>
    private void TweenChefs()
    {
        iTween.ValueTo(chefsContainer.gameObject, iTween.Hash("from", animStartPos, "to", 0f, "easeType", iTween.EaseType.easeInOutCubic, "time", .67f, "onupdate", (Action<float>)((x) =>
        {
            SetChefsPosition(x);
        }), "oncomplete", "AllowInteraction"));
    }
    public void AllowInteraction()
    {
        finishedAnimation = true;
    }

    /// <summary>
    /// Tweens pagePos from its current value to page, feeding each step to
    /// SetContentAnchoredPosition, and names EnableButtons as the completion callback.
    /// </summary>
    private void TweenPage(int page)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", pagePos, "to", page, "easeType", easeType, "time", tweenTime, "onupdate", (Action<float>)((x) =>
        {
            SetContentAnchoredPosition(x);
        }),"oncomplete","EnableButtons"));
    }

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Loads the saved scenario as the page. It snaps pagePos there first, so the GoToScreen tween
    /// that follows starts and ends on the same page instead of sliding.
    /// </summary>
    public void Initialize()
    {
        selectedPage =  GeneralStats.actualScenario.content;
        pagePos = selectedPage;
        // Must be set before any wrapping, because mod divides by it.
        screenCount = GeneralStats.maxRestaurants;
        SetContentAnchoredPosition(pagePos);
        GoToScreen(selectedPage);
        EnableButtons();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Ignored while firstTimeLock is set or for non-left buttons. Stopping the tween lets the
        // drag take over.
        if (!firstTimeLock && eventData.button == PointerEventData.InputButton.Left && gameObject.activeSelf)
        {
            dragging = true;
            iTween.Stop(gameObject);

            dragStartPos = eventData.position;
            startTime = Time.time;
            pointerStartLocalCursor = Vector2.zero;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(swipeArea, eventData.position, eventData.pressEventCamera, out pointerStartLocalCursor);

            // The value kept is the world-space point, which DragContent compares with world-space
            // cursor positions.
            pointerStartLocalCursor = Camera.main.ScreenToWorldPoint(eventData.position);

            BlockButtons();

            GameControl.instance.HideXPBar();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!firstTimeLock && eventData.button == PointerEventData.InputButton.Left && gameObject.activeSelf)
        {
            canBeClick = false;
            DragContent(eventData);
            // Re-evaluated on every drag event, so only the state at the last event decides the
            // outcome in OnEndDrag.
            isSwipe = SwipeValidator(eventData.position);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!firstTimeLock)
        {
            // Cleared for any button, so a later tap can register.
            canBeClick = true;
            if (eventData.button == PointerEventData.InputButton.Left && gameObject.activeSelf)
            {
                Debug.Log("DRAG");
                // Picks the target page first, then tweens to it from wherever the drag left
                // pagePos.
                ScreenChangeValidate();
                GoToScreen(selectedPage);
                dragging = false;
            }
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap counts only if no drag is active and the pointer delta is below 0.1.
        if (!firstTimeLock && eventData.delta.magnitude < 0.1f && canBeClick)
        {
            unknownChef = true;

            Debug.Log("CLICK");
            int aux = selectedPage;

            Vector2 a = Camera.main.ScreenToWorldPoint(eventData.position);

            // Hit test in world space. A tap within 0.75 units of a point 0.75 units above slot 1
            // steps one page back; the same test around slot 3 steps forward.
            if (Vector2.Distance(a, new Vector2(characterPositions[1].transform.position.x, characterPositions[1].transform.position.y) + Vector2.up * 0.75f) < 0.75f)
            {
                GameControl.instance.HideXPBar();
                aux--;
                MelvovexAudio.WEvent("button", 0, 1, 1);
            }
            else
            {
                if (Vector2.Distance(a, new Vector2(characterPositions[3].transform.position.x, characterPositions[3].transform.position.y) + Vector2.up * 0.75f) < 0.75f)
                {
                    GameControl.instance.HideXPBar();
                    aux++;
                    MelvovexAudio.WEvent("button", 0, 1, 1);
                }
            }
                
            // A tap anywhere else leaves aux unchanged but still locks the interface and re-tweens
            // to the current page.
            BlockButtons();
            selectedPage = aux;
            // Restarts the commit delay, so Update waits before changing the scenario.
            scenarioTimer = scenarioDelay;

            GoToScreen(selectedPage);
        }

    }

    /// <summary>
    /// Sets selectedPage from the finished drag. A swipe steps one or two pages against the
    /// finger's direction; anything else settles on the page nearest pagePos, so 3.4 gives 3 and
    /// 3.6 gives 4.
    /// </summary>
    private void ScreenChangeValidate()
    {

        if (isSwipe)
        {
            Debug.Log("is swipe");

            float absoluteX = Mathf.Abs(velocity.x);

            // A finger moving left (negative x) advances to higher pages, which matches the
            // negated difference in DragContent.
            bool increase = velocity.x < 0;

            int increaseValue = CanSkipScreen(absoluteX, increase) ? 2 : 1;

            selectedPage = velocity.x < 0 ? selectedPage + increaseValue : selectedPage - increaseValue;
        }
        else
        {
            Debug.Log("is not swipe");

            selectedPage = Mathf.RoundToInt(pagePos);
        }
    }


    /// <summary>
    /// A two-page jump is allowed only for a swipe longer than skipScreenVelocityThreshold that
    /// stays away from the ends: going up needs selectedPage below screenCount - 2, going down
    /// needs it above 1.
    /// </summary>
    private bool CanSkipScreen(float velocity, bool increase)
    {
        // If skipScreen is off or the threshold is zero or less, the result is always a single
        // step.
        if (!skipScreen || skipScreenVelocityThreshold <= 0 || velocity <= skipScreenVelocityThreshold)
            return false;
        else
            return increase ? selectedPage < screenCount - 2 : selectedPage > 1 ;
    }

    /// <summary>
    /// Returns true only if the drag began less than swipeTime ago, moved more horizontally than
    /// vertically by over swipeVelocityThreshold pixels, and covered less than one page width in
    /// world units. Example: start (100,300) and now (20,310) after 0.3 s, with swipeTime 0.5 and a
    /// threshold of 50, give displacement (-80,10), which passes the first two tests.
    /// </summary>
    bool SwipeValidator(Vector2 currentPosition)
    {
        velocity = currentPosition - dragStartPos;
        bool swipe = Time.time - startTime < swipeTime;
        float absoluteX = Mathf.Abs(velocity.x);
        float absoluteY = Mathf.Abs(velocity.y);
        bool swipeVelocity = absoluteX > absoluteY && absoluteX > swipeVelocityThreshold;
        float pointDistance = Mathf.Abs(Camera.main.ScreenToWorldPoint(currentPosition).x - Camera.main.ScreenToWorldPoint(dragStartPos).x);

        // A drag that already spans a full page width is settled by rounding instead of by an
        // added swipe step.
        bool ultimateValidation = pointDistance < Mathf.Abs(characterPositions[0].position.x);
        return swipe && swipeVelocity && ultimateValidation;
    }

    /// <summary>
    /// Moves the carousel with the finger: one page width of horizontal world movement changes
    /// pagePos by one, measured from selectedPage rather than from the previous pagePos. Example:
    /// with slot 0 at world x -4 and the finger 2 units left of its start, diff is 2, factor is 0.5
    /// and pagePos becomes selectedPage + 0.5.
    /// </summary>
    void DragContent(PointerEventData eventData)
    {
        Vector2 localCursor;
        // Proceeds only when the screen point maps onto the plane of swipeArea; the local result
        // is then replaced by the world point.
        if (!firstTimeLock && RectTransformUtility.ScreenPointToLocalPointInRectangle(swipeArea, eventData.position, eventData.pressEventCamera, out localCursor))
        {
            localCursor = Camera.main.ScreenToWorldPoint(eventData.position);

            float dragDist = Mathf.Abs(characterPositions[0].position.x);

            float diff = (localCursor.x - this.pointerStartLocalCursor.x) * -1;
            float factor = (diff / dragDist);
            pagePos = selectedPage + factor;
            this.SetContentAnchoredPosition(pagePos);
        }
    }

    /// <summary>
    /// Damped overscroll offset that grows with overStretching but stays below viewSize. Example:
    /// overStretching equal to viewSize gives (1 - 1/1.55) * viewSize, about 0.35 viewSize.
    /// </summary>
    float RubberDelta(float overStretching, float viewSize)
    {
        return (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);
    }

    /// <summary>
    /// Snaps the layout to the target page without tweening.
    /// </summary>
    public void ResetPos()
    {
        SetContentAnchoredPosition(selectedPage);
    }

    /// <summary>
    /// Redraws at the last drawn position, for example after an instance has been replaced.
    /// </summary>
    public void ResetPos2()
    {
        SetContentAnchoredPosition(lastPos);
    }

    /// <summary>
    /// Central layout step used by drags, tweens and resets. It works out the five wrapped page
    /// indices around the rounded position, keeps the instances already spawned for them and
    /// destroys the rest. It then spawns the missing ones on the side the carousel moves toward and
    /// places all of them between the slots by the fractional position. It also plays the page tick
    /// and restarts the commit delay.
    /// </summary>
    void SetContentAnchoredPosition(float pos)
    {
        unknownChef = true;
        pagePos = pos;
        charactersSpawnedAux.Clear();
        charactersSpawnedToRemoveAux.Clear();
        orderedSpawnedCharacters.Clear();

        // k runs from -2 to 2, giving the pages two left to two right of centre; pagePos 0.4 with
        // screenCount 6 gives 4, 5, 0, 1, 2.
        for (int k = -2; k < 3; k++)
        {
            int index = (int)mod(k + Mathf.RoundToInt(pagePos), screenCount);
            if (index < 0)
            {
                index = screenCount + index;
            }
            charactersSpawnedAux.Add(index);
        }

        // Existing instances are collected in the left-to-right order of the wanted indices, and
        // each matched index is noted so it is not spawned again.
        for (int i = 0; i < charactersSpawnedAux.Count; i++)
        {
            int auxIndexFoundSpawned = -1;

            for (int j = 0; j < spawnedCharacters.Count; j++)
            {
                if (spawnedCharacters[j].Item1 == charactersSpawnedAux[i])
                {
                    auxIndexFoundSpawned = j;
                    break;
                }
            }

            if (auxIndexFoundSpawned != -1)
            {
                orderedSpawnedCharacters.Add(spawnedCharacters[auxIndexFoundSpawned]);
                charactersSpawnedToRemoveAux.Add(charactersSpawnedAux[i]);
            }
        }


        // Destroys instances no longer among the wanted pages. i steps back after each removal, so
        // the element shifted into position i is not skipped.
        for(int i=0; i < spawnedCharacters.Count; i++)
        {
            if (!orderedSpawnedCharacters.Contains(spawnedCharacters[i]))
            {
                Destroy(spawnedCharacters[i].Item2.gameObject);
                spawnedCharacters.Remove(spawnedCharacters[i]);
                i--;
            }
        }

        // Leaves only the indices that still need an instance.
        for (int i = 0; i < charactersSpawnedToRemoveAux.Count; i++)
        {
            charactersSpawnedAux.Remove(charactersSpawnedToRemoveAux[i]);
        }

        // Moving to a higher position reveals pages on the right, so new instances are appended;
        // otherwise, equal positions included, they are inserted at the front.
        if (lastPos < pos)
        {
            for (int i = 0; i < charactersSpawnedAux.Count; i++)
            {
                if(i >= charactersSpawnedAux.Count || charactersSpawnedAux[i] >= GeneralStats.maxRestaurants)
                {
                    Debug.Log("asd");
                }


                ChefController creation = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(charactersSpawnedAux[i])], chefsContainer).GetComponent<ChefController>();
                spawnedCharacters.Add(new Tuple<int, ChefController>(charactersSpawnedAux[i], creation));
                // Provisional layer; the positioning loops below set it again from the list
                // position.
                creation.SetLayerSoft(spawnedCharacters.Count != 3 ? "PlayerBack" : "PlayerFront");
                orderedSpawnedCharacters.Add(spawnedCharacters[spawnedCharacters.Count-1]);


                creation.ActivateFire(false);
                // Shown locked if either the chef or its restaurant is not unlocked.
                creation.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(charactersSpawnedAux[i])].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[creation.index].content);
                creation.SetBlink(!creation.lockRenderer.enabled, false);

                // A negative equipped value means no skin; otherwise that value keys every skin
                // dictionary lookup.
                if (GeneralStats.skinsEquipped.prefs[creation.index].content >= 0)
                {
                    creation.SetSkin(SkinsController.instance.skinsBodiesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], SkinsController.instance.skinsArmsDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                            , SkinsController.instance.skinsBackDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                            , SkinsController.instance.skinsFrontDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                            , SkinsController.instance.skinsBehindEyesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                            , SkinsController.instance.isKigurumiDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], GeneralStats.skinsEquipped.prefs[creation.index].content);
                }

            }
        }
        else
        {
            for (int i = 0; i< charactersSpawnedAux.Count; i++)
            {
                if (i >= charactersSpawnedAux.Count || charactersSpawnedAux[i] >= GeneralStats.maxRestaurants)
                {
                    Debug.Log("asd");
                }

                ChefController creation = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(charactersSpawnedAux[i])], chefsContainer).GetComponent<ChefController>();
                spawnedCharacters.Insert(0,new Tuple<int, ChefController>(charactersSpawnedAux[i], creation));
                creation.SetLayerSoft(spawnedCharacters.Count != 3 ? "PlayerBack" : "PlayerFront");
                orderedSpawnedCharacters.Insert(0,spawnedCharacters[0]);
                creation.ActivateFire(false);
                creation.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(charactersSpawnedAux[i])].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[creation.index].content);
                creation.SetBlink(!creation.lockRenderer.enabled, false);

                if (GeneralStats.skinsEquipped.prefs[creation.index].content >= 0)
                {
                    creation.SetSkin(SkinsController.instance.skinsBodiesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], SkinsController.instance.skinsArmsDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                             ,SkinsController.instance.skinsBackDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                             ,SkinsController.instance.skinsFrontDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                             , SkinsController.instance.skinsBehindEyesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                             ,SkinsController.instance.isKigurumiDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], GeneralStats.skinsEquipped.prefs[creation.index].content);
                }
            }
        }

        

        // Fraction of the way from floor(pagePos) to the next page, negatives included: 2.3 gives
        // 0.3, and -0.3 gives 0.7 because it lies between -1 and 0.
        float decimals = pagePos < 0 ? 1-Mathf.Abs(pagePos - (int)pagePos) : Mathf.Abs(pagePos - (int)pagePos);

        // Ticks are shifted 0.1 ahead in the direction of travel. Moving up from 0.85 to 0.95
        // compares 0.95 with 1.05, whose integer parts differ, so the tick sounds 0.1 before each
        // page is reached. The sign test catches the approach to zero, where truncation gives 0 on
        // both sides.
        float soundsOffset = .1f;

        if (pos < lastPos)
        {
            soundsOffset = -.1f;
        }

        if ((int)(lastPos + soundsOffset) != (int)(pos + soundsOffset) || System.Math.Sign(lastPos + soundsOffset) != System.Math.Sign(pos + soundsOffset))
        {
            if(!avoidSFX)
            {
                MelvovexAudio.WEvent("tick", 0, 1, 1);
            }
        }

        // Below one half, the rounded page is the floor page. List item 2 is that page and moves
        // from the centre slot toward slot 1, item 0 rests in slot 0, and item 4 slides from slot
        // 4 toward slot 3. At decimals 0.3, item 2 sits 30% of the way from slot 2 to slot 1.
        if (decimals < 0.5f)
        {
            for (int i = 0; i < orderedSpawnedCharacters.Count; i++)
            {
                orderedSpawnedCharacters[i].Item2.SetLayerSoft(i != 2 ? "PlayerBack" : "PlayerFront");
                switch (i)
                {
                    case 2:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[2].localPosition, characterPositions[1].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[2].localScale, characterPositions[1].localScale, decimals);
                        break;
                    case 1:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[1].localPosition, characterPositions[0].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[1].localScale, characterPositions[0].localScale, decimals);
                        break;
                    case 0:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[0].localPosition;
                        orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[0].localScale;
                        break;
                    case 3:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[3].localPosition, characterPositions[2].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[3].localScale , characterPositions[2].localScale, decimals);
                        break;
                    case 4:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[4].localPosition, characterPositions[3].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[4].localScale, characterPositions[3].localScale, decimals);
                        break;
                    default:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                        orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                        break;
                }
            }
        }
        else
        {
            // At one half or more, the rounded page is the next one. Item 2 arrives from slot 3,
            // item 1 leaves toward slot 1, and item 4 waits at slot 4. At pagePos 3.6 the indices
            // centre on 4, and item 2 (page 4) sits 60% of the way from slot 3 to slot 2.
            for (int i = 0; i < orderedSpawnedCharacters.Count; i++)
            {
                orderedSpawnedCharacters[i].Item2.SetLayerSoft(i != 2 ? "PlayerBack" : "PlayerFront");
                switch (i)
                {
                    case 1:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[2].localPosition, characterPositions[1].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[2].localScale, characterPositions[1].localScale, decimals);
                        break;
                    case 0:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[1].localPosition, characterPositions[0].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[1].localScale, characterPositions[0].localScale, decimals);
                        break;
                    case 4:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                        orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                        break;
                    case 2:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[3].localPosition, characterPositions[2].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[3].localScale, characterPositions[2].localScale, decimals);
                        break;
                    case 3:
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[4].localPosition, characterPositions[3].localPosition, decimals);
                        orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[4].localScale, characterPositions[3].localScale, decimals);
                        break;
                    default:
                        // List positions above 4 are parked at slot 4.
                        orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                        orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                        break;
                }
            }
        }

        // Any move postpones committing the scenario by scenarioDelay.
        scenarioTimer = scenarioDelay;
        lastPos = pos;
    }

    /// <summary>
    /// Re-applies the lock state to existing instances without respawning them.
    /// </summary>
    public void RefreshLocked()
    {
        for(int i=0; i < spawnedCharacters.Count; i++)
        {
            spawnedCharacters[i].Item2.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(spawnedCharacters[i].Item2.index)].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[spawnedCharacters[i].Item2.index].content);
        }
    }

    /// <summary>
    /// Replaces the instance whose index equals _index, keeping the last match in the list, with a
    /// fresh one built from the current prefab and skin. If none matches, list position 2 is
    /// replaced. The layout is then redrawn at lastPos.
    /// </summary>
    public void ChangedChef(int _index)
    {
        int auxIndex = 2;

        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if (spawnedCharacters[i].Item2.index == _index)
            {
                auxIndex = i;
            }
        }

        ChefController auxCharacter = spawnedCharacters[auxIndex].Item2;

        ChefController creation = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(_index)], chefsContainer).GetComponent<ChefController>();
        // The new tuple is keyed by _index, so the redraw keeps it only if that key is one of the
        // wanted pages.
        spawnedCharacters[auxIndex] = new Tuple<int, ChefController>(_index, creation);

        creation.SetLayerSoft(spawnedCharacters.Count != 3 ? "PlayerBack" : "PlayerFront");


        creation.ActivateFire(false);
        creation.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(_index)].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[creation.index].content);
        creation.SetBlink(!creation.lockRenderer.enabled, false);

        if (GeneralStats.skinsEquipped.prefs[creation.index].content >= 0)
        {
            creation.SetSkin(SkinsController.instance.skinsBodiesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], SkinsController.instance.skinsArmsDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                    , SkinsController.instance.skinsBackDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                    , SkinsController.instance.skinsFrontDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                    , SkinsController.instance.skinsBehindEyesDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content]
                    , SkinsController.instance.isKigurumiDictionary[GeneralStats.skinsEquipped.prefs[creation.index].content], GeneralStats.skinsEquipped.prefs[creation.index].content);
        }

        // The old instance is destroyed only after its replacement is fully set up.
        Destroy(auxCharacter.gameObject);
        ResetPos2();

    }

    /// <summary>
    /// Restarts the page tween from the current pagePos; screenNumber may lie outside 0 to
    /// screenCount - 1.
    /// </summary>
    public void GoToScreen(int screenNumber)
    {
        selectedPage = screenNumber;

        iTween.Stop(gameObject);
        TweenPage(screenNumber);
    }

    /// <summary>
    /// True once the commit delay has elapsed, no drag is active and the interface is unlocked.
    /// </summary>
    public bool Ready()
    {
        return !lockedInterface && scenarioTimer < 0 && !dragging;
    }

    public bool ReadyBottomPanel()
    {
        // Same conditions as Ready, and the current chef's restaurant must also be unlocked.
        return !lockedInterface && scenarioTimer < 0 && !dragging && GeneralStats.unlockedRestaurants.prefs[GameControl.instance.chef.index].content;
    }

    public void StartAnim()
    {
        // Needs a prior layout, because item 2 of the ordered list is taken as the centre chef.
        TweenChefs();
        orderedSpawnedCharacters[2].Item2.HappyFace();
        MelvovexAudio.WEvent("welcome", 0, 1, 1);
    }

    private void Update()
    {

        // The timer counts down only while positive; dropping below zero with no drag active
        // unlocks the buttons.
        if (scenarioTimer > 0)
        {
            scenarioTimer -= Time.deltaTime;

            if (scenarioTimer < 0 && !dragging)
            {
                EnableButtons();
            }
        }

        // Wrapped page: -1 with 6 screens gives 5.
        int auxSelectedPage = (int)mod((selectedPage), screenCount);

        if (scenarioTimer < 0 && !dragging)
        {
            // Commits the selection once it has settled and differs from the saved scenario, then
            // refreshes the buttons.
            if (GeneralStats.actualScenario.content != auxSelectedPage)
            {

                GeneralStats.actualScenario.SetValue(auxSelectedPage, false);
                GameControl.instance.ChangeScenario(GeneralStats.actualScenario.content);
                EnableButtons();
            }
        }


        // PingPong(t * 2, 1) sweeps from 0 to 1 and back each second, so a pulsing button scales
        // between 0.9 and 1.1. Play pulses until firstScenarioGame is set for the scenario, unlock
        // pulses while it is affordable, and share pulses while the gem shows.
        playButton.transform.localScale = Vector3.one * (GeneralStats.firstScenarioGame.prefs[GeneralStats.actualScenario.content].content ? 1 : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));
        unlockButton.transform.localScale = Vector3.one * (!unlockButtonBlink ? 1 : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));
        shareButton.transform.localScale = Vector3.one * (!shareGem.enabled ? 1 : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));

    }


    /// <summary>
    /// Float modulo with a non-negative result for positive m, since C# % keeps the sign of the
    /// dividend: mod(-1, 6) gives -1 + 6 = 5. An m of zero yields NaN.
    /// </summary>
    float mod(float x, float m)
    {
        float r = x % m;
        return r < 0 ? r + m : r;
    }

    /// <summary>
    /// Snaps to the selected page, then moves every other instance to world (30,30,0) and the
    /// selected one onto the world position of slot 2.
    /// </summary>
    internal void PrepareForPlay()
    {
        iTween.Stop(gameObject);
        SetContentAnchoredPosition(selectedPage);

        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if (spawnedCharacters[i].Item1 != (int)mod(selectedPage, screenCount))
            {
                spawnedCharacters[i].Item2.transform.position = new Vector3(30,30,0);
            }
            else
                spawnedCharacters[i].Item2.transform.position = characterPositions[2].position;

        }
    }

    /// <summary>
    /// Returns the instance for the wrapped selected page and clears unknownChef, or null if no
    /// such instance is spawned.
    /// </summary>
    public ChefController ActualSelectedChef()
    {
        int auxSelectedPage = (int)mod((selectedPage), screenCount);
        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if (spawnedCharacters[i].Item1 == auxSelectedPage)
            {
                unknownChef = false;
                return spawnedCharacters[i].Item2;
            }
        }

        return null;
    }

    public void SetFirstTime()
    {
        // firstTimeLock makes the drag and click handlers ignore input until CancelFirstTime runs.
        firstTimeLock = true;
        PrepareForPlay();
    }

    public void CancelFirstTime()
    {
        firstTimeLock = false;
        ResetPos();
    }

    void BlockButtons()
    {
        lockedInterface = true;
    }

    /// <summary>
    /// Clears the lock and shows either the play set (play, share, leaderboard) or the unlock set,
    /// depending on the current chef's restaurant.
    /// </summary>
    public void EnableButtons()
    {
        lockedInterface = false;
        if (GeneralStats.unlockedRestaurants.prefs[GameControl.instance.chef.index].content)
        {
            playButton.SetActive(true);
            unlockButton.SetActive(false);
            shareButton.SetActive(true);
            leaderboardButton.SetActive(true);
            // The gem shows only for the chef matching newScenario, and only while today's share
            // gem is unclaimed.
            shareGem.enabled = (newScenario == GameControl.instance.chef.index && !GeneralStats.dailyShareGemClaimed.content);
            GameControl.instance.ShowXPBar();
            playButtonImage.sprite = normalPlayButton;
        }
        else
        {
            playButton.SetActive(false);
            unlockButton.SetActive(true);

            shareButton.SetActive(false);
            leaderboardButton.SetActive(false);

            // With price 100 and 80 coins: no pulse, red price text and the locked play sprite.
            // With 120 coins: pulse, white text and the normal sprite.
            unlockButtonBlink = GeneralStats.scenarioPrices[GameControl.instance.chef.index].content <= GeneralStats.hardCoins.content;
            unlockButtonText.text = "" + GeneralStats.scenarioPrices[GameControl.instance.chef.index].content;
            unlockButtonText.color = GeneralStats.scenarioPrices[GameControl.instance.chef.index].content > GeneralStats.hardCoins.content ? Color.red : Color.white;
            playButtonImage.sprite = GeneralStats.scenarioPrices[GameControl.instance.chef.index].content > GeneralStats.hardCoins.content ? lockedPlayButton : normalPlayButton;
        }
         
    }

    private void SetChefsPosition(float y)
    {
        // Only y is animated; x and z are reset to 0.
        chefsContainer.localPosition = new Vector3(0,y,0);
    }
}
