/*
 * Draws an IMGUI debug panel that lists test units as rows, each with an optional "A" (auto) and
 * "M" (manual) button coloured by its state. OnGUI draws nothing while the static active is above
 * zero. A corner button toggles the panel, and the EventSystem is disabled while the panel is
 * open. "Start All" runs the Pass coroutine of each auto unit in list order with half-second
 * pauses, and it can be stopped; the same button then reads "Clear" and resets the states. Units
 * start coroutines through the static instance, so Start must run before any row is clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Testling : MonoBehaviour
{
    /// <summary>
    /// Base class for one row: state shows the auto result and stateManual the manual one, and
    /// subclasses supply Pass and Manual.
    /// </summary>
    class TestlingUnit
    {
        public string name = string.Empty;
        public bool auto = true;

        public enum State { Before, Processing, Unclear, Passed, Failed};
        public State state;
        public State stateManual;
        public bool manual;
        
        /// <summary>
        /// Before has no case and stays white.
        /// </summary>
        Color StateToColor(State _state)
        {
            Color color = Color.white;
            switch (_state)
            {
                case State.Processing:
                    color = Color.cyan;
                    break;
                case State.Passed:
                    color = Color.green;
                    break;
                case State.Failed:
                    color = Color.red;
                    break;
                case State.Unclear:
                    color = Color.yellow;
                    break;
            }
            return color;
        }

        public virtual void Clear()
        {
            state = State.Before;
            stateManual = State.Before;
        }
        public virtual int Print(float _x, float _y)
        {
            Color stateColor = StateToColor(state);
            Color manualStateColor = StateToColor(stateManual);
            
            float buttonSize = Screen.height * 0.1f;
            // Width reserved on the right for zero, one or two square buttons; at a screen height
            // of 1000 each is 100, so with both the name button is Screen.width - 200 wide.
            float amendX = (manual ? buttonSize : 0.0f) + (auto ? buttonSize : 0.0f);
            // Print module with button
            if (GUI.Button(new Rect(_x, _y, Screen.width - amendX, buttonSize),
                name))
            {
                // Clicks are ignored while Processing; a manual unit runs Manual, others run Pass.
                if (state != State.Processing)
                {
                    if (manual)
                        instance.StartCoroutine(Manual());
                    else
                        instance.StartCoroutine(Pass());
                }
            }
            
            if (auto)
            {
                //Status button
                GUI.color = stateColor;
                if (GUI.Button(new Rect(_x + Screen.width - buttonSize, _y, buttonSize, buttonSize), "A"))
                {
                    instance.StartCoroutine(Pass());
                }
                GUI.color = Color.white;
            }
            
            if (manual)
            {
                GUI.color = manualStateColor;
                // Placed at Screen.width - amendX, so when both buttons show, M sits just left of
                // A.
                if (GUI.Button(new Rect(_x + Screen.width - amendX, _y, buttonSize, buttonSize), "M"))
                {
                    instance.StartCoroutine(Manual());
                }
                GUI.color = Color.white;
            }

            // Always returns 1.
            return 1;
        }

        public virtual IEnumerator Pass()
        {
            yield return null;
        }

        public virtual IEnumerator Manual()
        {
            yield return null;
        }
    }
    class TInternet : TestlingUnit
    {
        public TInternet()
        {
            name = "Internet access";
        }
        /// <summary>
        /// Hides rather than overrides, so OnGUI, which holds a TestlingUnit reference, calls the
        /// base Print.
        /// </summary>
        public new int Print(float _x, float _y)
        {
            base.Print(_x, _y);
            return 1;
        }
        public override IEnumerator Pass()
        {
            // Failed only when Unity reports NotReachable; any other reachability counts as
            // Passed.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                state = State.Failed;
            else
                state = State.Passed;
            yield return null;
        }
    }
    class TGameCenter : TestlingUnit
    {
        public TGameCenter()
        {
            name = "Game Center";
        }

        public new void Clear()
        {
            base.Clear();
            name = "Game Center";
        }

        public new IEnumerator Pass()
        {
            yield return null;
        }
    }

    class TOctahedron : TestlingUnit
    {
        public TOctahedron()
        {
            name = "Octahedron";
        }

        public new void Clear()
        {
            base.Clear();
            name = "Octahedron";
        }

        public new IEnumerator Pass()
        {
            yield return null;
        }
    }
    class TIronsourceInterstitial : TestlingUnit
    {
        public TIronsourceInterstitial()
        {
            name = "IronSource Interstitial";
            manual = true;
        }
        public new IEnumerator Pass()
        {
            yield return null;
        }
        public new IEnumerator Manual()
        {
            yield return null;
        }
    }
    
    class TIronsourceVideo : TestlingUnit
    {
        public TIronsourceVideo()
        {
            name = "IronSource Video";
            manual = true;
        }
        public new IEnumerator Pass()
        {
            yield return null;
        }
        public new IEnumerator Manual()
        {
            yield return null;
        }
    }


    //Globals
    public static Testling instance;
    /// <summary>
    /// The panel is drawn only while this is zero or less; the initial 10 keeps it hidden.
    /// </summary>
    public static int active = 10;
    /// <summary>
    /// Cycled by the ADS button as DontForce, ForceOn, ForceOff and back.
    /// </summary>
    public static ForceAds noAdsDebug;

    //Local
    public static bool panelOpen = false;
    public enum ForceAds { DontForce, ForceOn, ForceOff };
    List<TestlingUnit> testlings;
    public EventSystem system;

    /// <summary>
    /// clean, running and stop drive the main button and let AllStart be stopped between units.
    /// </summary>
    bool clean = true;
    bool stop = false;
    bool running = false;


    void Start()
    {
        // Set before any unit can start a coroutine through it.
        instance = this;
        testlings = new List<TestlingUnit>();
        testlings.Add(new TInternet());
        testlings.Add(new TGameCenter());
        testlings.Add(new TOctahedron());

        testlings.Add(new TIronsourceInterstitial());
        testlings.Add(new TIronsourceVideo());
    }

    /// <summary>
    /// The EventSystem is off only while the panel is open (active &lt;= 0 and panelOpen true), so
    /// uGUI widgets underneath get no clicks. It is assigned only when the value changes.
    /// </summary>
    public void OnGUI()
    {
        //EventSystem control
        bool enabled = active > 0 || panelOpen == false;
        if (system.enabled != enabled)
            system.enabled = enabled;

        //Active
        if (active > 0)
            return;

        //Show buttons
        float buttonSize = Screen.height * 0.05f;

        // An unlabelled square of 2 * buttonSize in the top-left corner; at a screen height of 800
        // it is 80 by 80.
        if (GUI.Button(new Rect(0, 0, buttonSize * 2, buttonSize * 2), string.Empty))
            panelOpen = !panelOpen;
        if (panelOpen == false)
            return;

        string noAdsDebugText = "Normal";
        switch (noAdsDebug)
        {
            case ForceAds.DontForce:
                noAdsDebugText = "Normal";
                break;
            case ForceAds.ForceOn:
                noAdsDebugText = "Force ON";
                break;
            case ForceAds.ForceOff:
                noAdsDebugText = "Force OFF";
                break;
        }
        if (GUI.Button(new Rect(Screen.width - buttonSize * 3, 0, buttonSize * 3, buttonSize * 2), "ADS\n" + noAdsDebugText))
        {
            // The modulo wraps ForceOff back to DontForce, and the interstitial is reloaded for
            // every new mode except ForceOff.
            noAdsDebug = (ForceAds)(((int)noAdsDebug + 1) % 3);
            if (noAdsDebug != ForceAds.ForceOff)
                Belnoren.Publi.ReloadInterstitial();
        }

        if (GUI.Button(new Rect(buttonSize * 3, 0, buttonSize * 3, buttonSize * 2),
            (running ? "stop" : (clean ? "Start All" : "Clear"))))
        {
            if (running)
            {
                // This only raises a flag; AllStart checks it before starting the next unit.
                stop = true;
            }
            else if (clean == true)
            {
                StartCoroutine(AllStart());
            }
            else
            {
                ClearAll();
            }
        }

        //Test modules
        float offsetY = 3.0f;
        // Rows start 3 buttonSize down and step 2 buttonSize, which matches the unit's own
        // 0.1-height buttons; at a height of 800 the first row is at 120 and the second at 200.
        float xCount = 0.0f;
        float offsetX = 0.0f;
        for (int i = 0; i < testlings.Count; ++i)
        {
            TestlingUnit unit = testlings[i];

            unit.Print(offsetX, (offsetY + xCount * 2.0f) * buttonSize);

            xCount++;
            // After 17 rows the layout moves to a second column at half the screen width, starting
            // again at the top.
            if (xCount >= 17)
            {
                xCount = 0.0f;
                offsetX = Screen.width*0.5f;
            }
        }
    }

    IEnumerator AllStart()
    {
        clean = false;
        running = true;
        for (int i = 0; i < testlings.Count; ++i)
        {
            if (stop)
                break;

            TestlingUnit unit = testlings[i];
			// Units with auto false are skipped by Start All.
			if (!unit.auto)
				continue;
            // Yielding the nested enumerator makes Unity finish the unit's Pass before the pause
            // and the next unit.
            yield return unit.Pass();
            yield return new WaitForSeconds(0.5f);
        }
        // Reached after the last unit or after a stop, which is cleared here; clean stays false,
        // so the button now reads "Clear".
        running = false;
        stop = false;
        yield return null;
    }

    void ClearAll()
    {
        for (int i = 0; i < testlings.Count; ++i)
        {
            TestlingUnit unit = testlings[i];
            // Resets both states to Before.
            unit.Clear();
        }
        // Lets the main button show "Start All" again.
        clean = true;
    }
}
