/*
 * Drives a remote item list from an on-screen debug GUI. Start fetches the list with Show, and
 * each OnGUI button starts a coroutine that requests one fixed address. Every such request is
 * followed by Show again, which refreshes the display. Show parses the reply into the
 * inspector-visible arrays strShowText and strCheck. Coroutines are started by name, so each
 * button string must match its method name exactly.
 */
using UnityEngine;
using System.Collections;

public class WebServer : MonoBehaviour {
	
	/// <summary>
	/// Set requests this address; ShowUrl is the listing that Show reads.
	/// </summary>
	private string SetUrl   = "http://item-server.example/main";
	private string ShowUrl  = "http://item-server.example/";

    /// <summary>
    /// There is one address per DelItem coroutine, with the same number as its button.
    /// </summary>
    private string DelItem1Url  = "http://item-server.example/Check1";
    private string DelItem2Url  = "http://item-server.example/Check2";
    private string DelItem3Url  = "http://item-server.example/Check3";
    private string DelItem4Url  = "http://item-server.example/Check4";
    private string DelItem5Url  = "http://item-server.example/Check5";
    private string DelItem6Url  = "http://item-server.example/Check6";
    private string DelItem7Url  = "http://item-server.example/Check7";
    private string DelItem8Url  = "http://item-server.example/Check8";
    private string DelItem9Url  = "http://item-server.example/Check9";
    private string DelItem10Url  = "http://item-server.example/Check10";
	
	void Start () {
		StartCoroutine ("Show");
	}

    /// <summary>
    /// Waits for the request to finish, then reruns Show without looking at the reply or its error.
    /// </summary>
    IEnumerator DelItem1()
    {

        WWW w = new WWW(DelItem1Url);

   
        yield return w;
        StartCoroutine( "Show" );
    } 

    IEnumerator DelItem2()
    {

        WWW w = new WWW(DelItem2Url);

        
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem3()
    {

        WWW w = new WWW(DelItem3Url);

       
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem4()
    {

        WWW w = new WWW(DelItem4Url);

        
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem5()
    {

        WWW w = new WWW(DelItem5Url);

       
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem6()
    {

        WWW w = new WWW(DelItem6Url);

       
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem7()
    {

        WWW w = new WWW(DelItem7Url);

       
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem8()
    {

        WWW w = new WWW(DelItem8Url);

       
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem9()
    {

        WWW w = new WWW(DelItem9Url);
     
        yield return w;
        StartCoroutine("Show");
    }

    IEnumerator DelItem10()
    {

        WWW w = new WWW(DelItem10Url);

        
        yield return w;
        StartCoroutine("Show");
    }

	/// <summary>
	/// Follows the same pattern as the DelItem coroutines, using SetUrl.
	/// </summary>
	IEnumerator Set(){
		WWW w = new WWW(SetUrl);

   
		yield return w;
		StartCoroutine( "Show" );
	}
	
	/// <summary>
	/// Show fills both arrays, and each must hold at least ten entries because its clearing loops
	/// write indexes 0 to 9.
	/// </summary>
	public string[] strShowText;
	public string[] strCheck;


    IEnumerator Show()
    {        
        WWW w = new WWW(ShowUrl);
    
        yield return w;
        // On an error only the message is printed, and both arrays keep their previous contents.
        if (w.error != null)
        {
            print(w.error);
        }
        else
        {
            Debug.Log(w.text);
            for (int i = 0; i < 10; i++)
            {
                strShowText[i] = string.Empty;
            }


            // Each '[' marks an entry, and the eight characters after it fill one strShowText
            // slot. For the text "x[ABCDEFGHij@1z" the split gives "x" and "ABCDEFGHij@1z", so
            // strShowText[0] is "ABCDEFGH". The part before the first '[' is skipped.
            string[] result = w.text.Split('[');
            for (int i = 0; i < result.Length - 1; i++)
            {
                strShowText[i] = result[(i + 1)];
                strShowText[i] = strShowText[i].Substring( 0, 8);

            }

            for (int i = 0; i < 10; i++)
            {
                strCheck[i] = string.Empty;
            }
            // The same scan on '@' keeps one character per marker; in the example above,
            // strCheck[0] becomes "1".
            string[] Check = w.text.Split('@');
            for (int i = 0; i < Check.Length - 1; i++)
            {
                strCheck[i] = Check[(i + 1)];
                strCheck[i] = strCheck[i].Substring(0, 1);
            }
        }
    }

	/// <summary>
	/// The Set button sits at y 50, and the ten DelItem buttons run down from y 150 in 50-pixel
	/// steps. Each press starts a new coroutine, even while an earlier one is still waiting.
	/// </summary>
	void OnGUI(){
		if (GUI.Button (new Rect (100, 50, 100, 50), "Set")) {
			StartCoroutine("Set");
		}
        if (GUI.Button(new Rect(100, 150, 100, 50), "DelItem1"))
        {
            StartCoroutine("DelItem1");
        }
        if (GUI.Button(new Rect(100, 200, 100, 50), "DelItem2"))
        {
            StartCoroutine("DelItem2");
        }
        if (GUI.Button(new Rect(100, 250, 100, 50), "DelItem3"))
        {
            StartCoroutine("DelItem3");
        }
        if (GUI.Button(new Rect(100, 300, 100, 50), "DelItem4"))
        {
            StartCoroutine("DelItem4");
        }
        if (GUI.Button(new Rect(100, 350, 100, 50), "DelItem5"))
        {
            StartCoroutine("DelItem5");
        }
        if (GUI.Button(new Rect(100, 400, 100, 50), "DelItem6"))
        {
            StartCoroutine("DelItem6");
        }
        if (GUI.Button(new Rect(100, 450, 100, 50), "DelItem7"))
        {
            StartCoroutine("DelItem7");
        }
        if (GUI.Button(new Rect(100, 500, 100, 50), "DelItem8"))
        {
            StartCoroutine("DelItem8");
        }
        if (GUI.Button(new Rect(100, 550, 100, 50), "DelItem9"))
        {
            StartCoroutine("DelItem9");
        }
        if (GUI.Button(new Rect(100, 600, 100, 50), "DelItem10"))
        {
            StartCoroutine("DelItem10");
        }
	}
}
