/*
 * Builds the end-of-match ticket. PreparePanel totals the orders, awards up to three stars, writes
 * records into GeneralStats and fills in the labels. It then starts a chain of iTween tweens that
 * drops the ticket through animPositions and ends by showing the continue button and, with three
 * stars, the perfect seal. PubliCallback credits the soft coins and animates the digit display to
 * double their value, with each digit swapping its sprite at the peak of a scale pulse. Back stops
 * the tweens and hands control to GameControl.ExitGameOver.
 */
using System.Collections.Generic;
using static Cooking;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : UI_Backable
{
    public Text matchTime;
    public Text recordTime;
    public Text ordersServed;
    public Text ordersMissed;
    public Text coinsWonNormal;
    public Text coinsWonOnFire;
    public Text hardCoinsWon;

    public Image coinsWonRecord;
    public Image onFireWonRecord;
    public Image hardCoinsWonRecord;

    public Image x2Icon;

    public SpriteRenderer perfectIcon;

    /// <summary>
    /// Digit images by place value: index 0 is units and 3 is thousands, so at most four digits are
    /// shown.
    /// </summary>
    public Image[] numbers;
    /// <summary>
    /// Indexed by digit value, so it needs sprites for the digits 0 to 9.
    /// </summary>
    public Sprite[] numberSprites;
    public Sprite starsSpriteComplete;
    public Sprite starsSpriteEmpty;

    public GameObject multiplyButton;
    public GameObject continueButton;
    public GameObject rankingButton;

    /// <summary>
    /// Stops for the ticket drop; the chain reads indices 0 to 4, so five entries are needed.
    /// </summary>
    public Transform[] animPositions;
    public Transform ticket;

    /// <summary>
    /// Set by PreparePanel, one entry per condition: index 2 means no angry clients, 1 means no
    /// failed orders, 0 means some on-fire prize.
    /// </summary>
    private bool[] starsEarnedZone = new bool[3];

    /// <summary>
    /// A share of a client's total time: an order left with less than this share counts as angry,
    /// and otherwise as happy.
    /// </summary>
    public static float angryClientPercent = 0.25f;
    
    public Text totalText;
    public RectTransform rectTransform;
    public Text scoreTitle;
    public Text score;
    public RectTransform total;
    public RectTransform totalUpPosition;
    public RectTransform totalCenterPosition;

    /// <summary>
    /// Soft coins of the match (prizePool plus prizePoolOnFire), kept so PubliCallback can credit
    /// them and animate their doubled value.
    /// </summary>
    private int totalSoft = 0;
    private int totalHard = 0;

    private int starsEarned;
    
    /// <summary>
    /// Target value of the digit animation, read by each NumberEndAnim when it swaps in its digit.
    /// </summary>
    private int actualQty = 0;
    private int startAnimIndex = 0;

    public float inAnimationTime;
    public float maxScaleVariation;


    public float outAnimationTime;
    public float delayNumberAnimation;

    /// <summary>
    /// Easing of the scale-down half of each digit pulse; the scale-up half is always linear.
    /// </summary>
    public iTween.EaseType numberEase;


    public void PreparePanel(List<Order> orders, int prizePool, int prizePoolOnFire, int hardCoinsPrizePool, int unlockedIngredients)
    {
        Debug.Log("44444444444444444");

        UI_Backable.Register(this);

        int gameTime = 0;
        int currentRecord = 0;
        int happyClients = 0;
        int angryClients = 0;
        int ordersFails = 0;
        int ingredients = 0;

        bool happyClientsRecorded = false;
        foreach(Order o in orders)
        {
            // Each order adds its total client time minus the larger of its time left and
            // Cooking's angryClientPercent, rounded to a whole number.
            gameTime += Mathf.RoundToInt(o.totalClientTime - Mathf.Max(o.leftClientTime, Cooking.instance.angryClientPercent));
            ordersFails += o.fails;

            ingredients += o.ingredients;
            // Every order counts as exactly one of angry or happy, so the two counts add up to the
            // number of orders.
            if (o.leftClientTime / o.totalClientTime < GameOverUI.angryClientPercent) angryClients++;
            else happyClients++;

        }

        // Stars are recounted from zero on each call, one per condition below. A count of 3 is
        // what makes AnimPerfect show the seal.
        starsEarned = 0;

        if (happyClients > GeneralStats.happyClientsRecord.content)
        {
            happyClientsRecorded = true;
            GeneralStats.happyClientsRecord.SetValue(happyClients);
        }
        for(int i = 0; i < 3; i++)
        {
            starsEarnedZone[i] = false;
        }
        if (angryClients <= 0)
        {
            starsEarned++;
            starsEarnedZone[2] = true;
        }
        if (ordersFails <= 0)
        {
            starsEarned++;
            starsEarnedZone[1] = true;
        }
        if (prizePoolOnFire > 0)
        {
            starsEarned++;
            starsEarnedZone[0] = true;
        }
        // The perfect seal starts fully transparent, and only AnimPerfect fades it in.
        perfectIcon.color = new Color(1, 1, 1, 0);

        // matchTime shows the happy client count and recordTime shows the angry count, while
        // gameRecord is still updated from gameTime.
        matchTime.text = happyClients + "";
        if(gameTime > GeneralStats.gameRecord.content)
        {
            GeneralStats.gameRecord.SetValue(gameTime);
        }
        currentRecord = GeneralStats.gameRecord.content;
        recordTime.text = angryClients + "";

        // Each record below is replaced only when strictly beaten, and its record image is lit
        // only in the match that beat it; a tie changes neither.
        bool recordCoins = false;
        if(prizePool > GeneralStats.coinsRecord.content)
        {
            recordCoins = true;
            GeneralStats.coinsRecord.SetValue(prizePool);
        }
        coinsWonRecord.enabled = recordCoins;

        
        bool recordOnFireCoins = false;
        if(prizePoolOnFire > GeneralStats.onFireRecord.content)
        {
            recordOnFireCoins = true;
            GeneralStats.onFireRecord.SetValue(prizePoolOnFire);
        }
        onFireWonRecord.enabled = recordOnFireCoins;

        bool recordHardCoins = false;
        if (hardCoinsPrizePool > GeneralStats.hardCoinsRecord.content)
        {
            recordHardCoins = true;
            GeneralStats.hardCoinsRecord.SetValue(hardCoinsPrizePool);
        }

        hardCoinsWonRecord.enabled = recordHardCoins;

        // Sets totalSoft as well as the local total; for example, prizePool 40 and prizePoolOnFire
        // 15 give 55.
        int total = totalSoft = prizePool + prizePoolOnFire;

        // record and totalRecord are both raised from the same total. Only totalRecord chooses the
        // title: entry 12 for a new best and entry 11 otherwise.
        if (total > GeneralStats.record.content)
        {
            GeneralStats.record.SetValue(total);
        }

        RefreshNumber(total);

        if(total > GeneralStats.totalRecord.content)
        {
            GeneralStats.totalRecord.SetValue(total);
            scoreTitle.text = Localization.GetText("gameover", 12);
        }
        else
        {
            scoreTitle.text = Localization.GetText("gameover", 11);
        }

        // Read after the update above, so on a new best this shows the match total itself.
        score.text = GeneralStats.totalRecord.content + "";

        totalText.enabled = true;

        totalHard = hardCoinsPrizePool;

        // All three buttons start hidden. continueButton is shown only in AnimPerfect, and DoBack
        // depends on that to block back until the ticket has landed.
        multiplyButton.SetActive(false);

        continueButton.SetActive(false);

        rankingButton.SetActive(false);
        
        x2Icon.enabled = false;

        // ordersServed shows the summed ingredient count, not the number of orders.
        ordersServed.text = ingredients + "";
        ordersMissed.text =  ordersFails+ "";
        coinsWonNormal.text = "+" + prizePool + "";
        coinsWonOnFire.text = "+" + prizePoolOnFire + "";
        hardCoinsWon.text = "+" + hardCoinsPrizePool + "";

        // The ticket tween chain runs StartTicketAnim, SecondTicketAnim, ThirdTicketAnim,
        // FourthTicketAnim, AnimPerfect through iTween oncomplete names. Renaming a step breaks
        // the chain without any error.
        StartTicketAnim();

        // An interstitial is shown here when the SDK flag is set, after the ticket tweens have
        // already started.
        if(ASCSDKInterface.Instance.GetIntersFlag())
        {
            ASCSDKInterface.Instance.ShowInters();
        }

        Debug.Log("finnal complect");

    }

    /// <summary>
    /// Shows totalAux on the four digit images without animation. For 345 the thousands image is
    /// hidden, and (int)(345 / 10^i) % 10 gives 5, 4, 3 and 0 for i = 0 to 3. Sprites are set even
    /// on hidden places, and from 10000 upward only the last four digits appear.
    /// </summary>
    void RefreshNumber(int totalAux)
    {
        numbers[3].gameObject.SetActive(totalAux >= 1000);
        numbers[2].gameObject.SetActive(totalAux >= 100);
        numbers[1].gameObject.SetActive(totalAux >= 10);
        for (int i = 0; i < 4; i++)
        {
            // Clears colour and scale left over from an earlier digit pulse.
            numbers[i].color = Color.white;
            numbers[i].gameObject.transform.localScale = Vector3.one;
            numbers[i].sprite = numberSprites[Mathf.RoundToInt((int)(totalAux / Mathf.Pow(10, i)) % 10)];
        }
    }


    /// <summary>
    /// Only plays the button sound; the coin credit and doubling animation run in PubliCallback.
    /// </summary>
    public void MultiplyButton()
    {
        MelvovexAudio.WEvent("button");
    }

    /// <summary>
    /// Sets up the animated change to qty. startAnimIndex is set here but never read.
    /// </summary>
    private void PrepareAnimFor(int qty)
    {
        // Starts the animated change of the displayed total to qty. Each digit keeps its old
        // sprite until its NumberEndAnim swaps in the new one.
        actualQty = qty;
        startAnimIndex = 0;
        x2Icon.enabled = true;
        x2Icon.color = new Color(1, 1, 1, 0);
        x2Icon.gameObject.transform.localScale = Vector3.one;


        if(actualQty >= 1000)
        {
            startAnimIndex = 3;
        }
        else if(actualQty >= 100)
        {
            startAnimIndex = 2;
        }
        else if(actualQty >= 10)
        {
            startAnimIndex = 1;
        }

        // Places that were hidden and are now needed become active but fully transparent, so
        // SetScaleAndAlphaIn fades them in. Places already shown keep their alpha and only pulse.
        if(!numbers[1].gameObject.activeSelf && actualQty >= 10)
        {
            numbers[1].gameObject.SetActive(true);
            numbers[1].color = new Color(1, 1, 1, 0);
        }
        
        if(!numbers[2].gameObject.activeSelf && actualQty >= 100)
        {
            numbers[2].gameObject.SetActive(true);
            numbers[2].color = new Color(1, 1, 1, 0);
        }

        if(!numbers[3].gameObject.activeSelf && actualQty >= 1000)
        {
            numbers[3].gameObject.SetActive(true);
            numbers[3].color = new Color(1, 1, 1, 0);
        }

        // The x2 icon pulses at once, then each active digit starts from the highest place down,
        // delayNumberAnimation apart. For 690 with thousands hidden, hundreds start after one
        // delay, tens after two and units after three.
        StartNumbersAnim();
        int index = 1;
        for(int i = numbers.Length - 1; i >= 0; i--)
        {
            if(numbers[i].gameObject.activeSelf)
            {
                string name = string.Empty;
                switch(i)
                {
                    case 3:
                        name = "FirstNumberStartAnim";
                    break;
                    case 2:
                        name = "SecondNumberStartAnim";
                    break;
                    case 1:
                        name = "ThirdNumberStartAnim";
                    break;
                    case 0:
                        name = "FourthNumberStartAnim";
                    break;
                }

                // Invoke calls the method by name, so the strings above must match the
                // NumberStartAnim method names.
                base.Invoke(name, delayNumberAnimation * index++);
            }
        }
        

    }

    private void StartNumbersAnim()
    {
        // The icon fades in and grows, and EndX2Anim scales it back; it stays visible afterwards.
        TweenInNumber(x2Icon, "EndX2Anim");
       
    }
    public void EndX2Anim()
    {
        TweenOutNumber(x2Icon);
    }

    public void FirstNumberStartAnim()
    {
        TweenInNumber(numbers[3], "FirstNumberEndAnim");
    }
    public void FirstNumberEndAnim()
    {
        // Swaps in the new thousands digit at the peak of the pulse, using the same place-value
        // formula as RefreshNumber; the three methods below do the same for lower places.
        numbers[3].sprite = numberSprites[Mathf.RoundToInt((int)(actualQty / Mathf.Pow(10, 3)) % 10)];

        TweenOutNumber(numbers[3]);
    }
    public void SecondNumberStartAnim()
    {
        TweenInNumber(numbers[2], "SecondNumberEndAnim");
    }
    public void SecondNumberEndAnim()
    {
        numbers[2].sprite = numberSprites[Mathf.RoundToInt((int)(actualQty / Mathf.Pow(10, 2)) % 10)];

        TweenOutNumber(numbers[2]);
    }
    public void ThirdNumberStartAnim()
    {
        TweenInNumber(numbers[1], "ThirdNumberEndAnim");
    }
    public void ThirdNumberEndAnim()
    {
        numbers[1].sprite = numberSprites[Mathf.RoundToInt((int)(actualQty / Mathf.Pow(10, 1)) % 10)];

        TweenOutNumber(numbers[1]);
    }
    public void FourthNumberStartAnim()
    {
        TweenInNumber(numbers[0], "FourthNumberEndAnim");
    }
    public void FourthNumberEndAnim()
    {
        numbers[0].sprite = numberSprites[Mathf.RoundToInt((int)(actualQty / Mathf.Pow(10, 0)) % 10)];

        TweenOutNumber(numbers[0]);
    }


    /// <summary>
    /// Credits totalSoft, not the doubled value, to the player's coins. It then centres the total
    /// and animates the digits to totalSoft * 2, so 55 coins display as 110.
    /// </summary>
    public void PubliCallback()
    {
        multiplyButton.SetActive(false);

        GeneralStats.AddCoins(totalSoft);
        GameControl.instance.RefreshCoins();

        
        total.localPosition = totalCenterPosition.localPosition;
        PrepareAnimFor(totalSoft*2);

        totalText.enabled = true;
        x2Icon.enabled = true;
    

        GeneralStats.PossibleNewAchievement();
    }

    public void Back()
    {
        DoClose();

        MelvovexAudio.WEvent("button");

        // Halts the tweens still running on this object, so no oncomplete step fires after the
        // panel is left.
        iTween.Stop(this.gameObject);

        GameControl.instance.ExitGameOver();
    }

    private void SetTicketVerticalPosition(float yPos)
    {
        ticket.position = new Vector3(ticket.position.x, yPos, ticket.position.z);
    }

    /// <summary>
    /// Pulse-in half: t runs from 0 to 1 linearly over inAnimationTime, growing the scale to 1 +
    /// maxScaleVariation and raising alpha. onEnd names the method iTween calls on completion, and
    /// "Null" is passed when none is given.
    /// </summary>
    private void TweenInNumber(Image image, string onEnd = null)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "easeType", iTween.EaseType.linear, "time", inAnimationTime, "onupdate", (System.Action<float>)((y) =>
        {
            SetScaleAndAlphaIn(y, image);
        }), "oncomplete", onEnd==null?"Null":onEnd));
    }

    public void SetScaleAndAlphaIn(float t, Image image)
    {
        image.gameObject.transform.localScale = Vector3.one * (1 + Mathf.Lerp(0, maxScaleVariation, t));
        Color color = image.color;
        // Max keeps an already visible digit at full alpha instead of dropping it to t.
        image.color = new Color(1, 1, 1, Mathf.Max(color.a, t));
    }

    private void TweenOutNumber(Image image, string onEnd = null)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "easeType", numberEase, "time", outAnimationTime, "onupdate", (System.Action<float>)((y) =>
        {
            SetScaleOut(y, image);
        }), "oncomplete", onEnd==null?"Null":onEnd));
    }
    public void SetScaleOut(float t, Image image)
    {
        // Shrinks from 1 + maxScaleVariation back to 1, leaving alpha as the pulse-in half set it.
        image.gameObject.transform.localScale = Vector3.one * (1 + Mathf.Lerp(maxScaleVariation, 0, t));
    }


    /// <summary>
    /// Moves only the ticket's world y, over 0.6 s with easeInOutCubic; x and z are kept.
    /// </summary>
    private void TweenTicketVerticalPos(float from, float to, string onEnd = null)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.6f, "onupdate", (System.Action<float>)((y) =>
        {
            SetTicketVerticalPosition(y);
        }), "oncomplete", onEnd==null?"Null":onEnd));
    }

    /// <summary>
    /// Runs two tweens in parallel for 0.2 s: alpha from 0 to 1, and scale from 1.3 times the scale
    /// at call time down to that scale.
    /// </summary>
    private void TweenSpriteRendererOpacity(SpriteRenderer sr)
    {
        //Tweenin
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.2f, "onupdate", (System.Action<float>)((y) =>
        {
            sr.color = new Color(1, 1, 1, y);
        })));

        //Playing star's animation
        iTween.ValueTo(this.gameObject, iTween.Hash("from", sr.gameObject.transform.localScale * 1.3f, "to", sr.gameObject.transform.localScale, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.2f, "onupdate", (System.Action<Vector3>)((y) =>
        {
            sr.gameObject.transform.localScale = y;
        })));
    }

    /// <summary>
    /// Moves a star from pos1 to pos2 in 0.5 s with three parallel tweens for position, rotation
    /// and scale, and only the first carries onEnd. Position is written as a Vector2, so z becomes
    /// 0. Rotation tweens the raw z component of the quaternion and keeps x, y and w.
    /// </summary>
    private void TweenStarToPos(GameObject star, Transform pos1, Transform pos2, string onEnd = null)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", pos1.position, "to", pos2.position, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.5f, "onupdate", (System.Action<Vector3>)((y) =>
        {
            star.transform.position = new Vector2(y.x, y.y);
        }), "oncomplete", onEnd==null?"Null":onEnd));

        iTween.ValueTo(this.gameObject, iTween.Hash("from", pos1.rotation.z, "to", pos2.rotation.z, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.5f, "onupdate", (System.Action<float>)((y) =>
        {
            star.transform.rotation = new Quaternion(star.transform.rotation.x, star.transform.rotation.y, y, star.transform.rotation.w);
        })));

        iTween.ValueTo(this.gameObject, iTween.Hash("from", pos1.localScale, "to", pos2.localScale, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.5f, "onupdate", (System.Action<Vector3>)((y) =>
        {
            star.transform.localScale = y;
        })));
    }
    /// <summary>
    /// Empty target named in oncomplete when a tween has no follow-up step.
    /// </summary>
    public void Null(){}

    #region AnimationsMethods
    private void StartTicketAnim()
    {
        Debug.Log("55555555");

        MelvovexAudio.WEvent("ticket_1");

        // Snaps the ticket to the first stop before tweening, so every run starts from the top.
        SetTicketVerticalPosition(animPositions[0].position.y);
        TweenTicketVerticalPos(animPositions[0].position.y, animPositions[1].position.y, "SecondTicketAnim");
    }

    private void SecondTicketAnim()
    {
        // Pauses 0.2 s at each stop before the next drop. Three pauses plus four 0.6 s drops add
        // up to about 3 s before the continue button appears.
        base.Invoke("SecondTicketAnimStart", .2f);
    }

    private void SecondTicketAnimStart()
    {
        MelvovexAudio.WEvent("ticket_1");

        TweenTicketVerticalPos(animPositions[1].position.y, animPositions[2].position.y, "ThirdTicketAnim");
    }

    private void ThirdTicketAnim()
    {
        base.Invoke("ThirdTicketAnimStart", .2f);
    }

    private void ThirdTicketAnimStart()
    {
        MelvovexAudio.WEvent("ticket_1");

        TweenTicketVerticalPos(animPositions[2].position.y, animPositions[3].position.y, "FourthTicketAnim");
    }

    private void FourthTicketAnim()
    {
        base.Invoke("FourthTicketAnimStart", .2f);
    }
    private void FourthTicketAnimStart()
    {
        MelvovexAudio.WEvent("ticket_2");

        // The last drop plays a different sound and ends in AnimPerfect.
        TweenTicketVerticalPos(animPositions[3].position.y, animPositions[4].position.y, "AnimPerfect");
    }

    private void AnimPerfect()
    {
        continueButton.SetActive(true);

        // The seal appears only when PreparePanel counted all three stars.
        if (starsEarned == 3)
        {
            TweenSpriteRendererOpacity(perfectIcon);
            MelvovexAudio.WEvent("perfect_seal");
        }
    }
    #endregion

    public override bool DoBack()
    {
        // Returns false while the ticket is still falling, so the back press is not handled here.
        if(continueButton.activeSelf)
        {
            this.Back();
            return true;
        }
        else
            return false;
    }

    private void Update()
    {
        // Both buttons pulse between 0.9 and 1.1 scale, one full cycle per second. The continue
        // button holds still at scale 1 while the multiply button is active.
        continueButton.transform.localScale = Vector3.one * (multiplyButton.activeSelf? 1: Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));
        multiplyButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));

    }
}
