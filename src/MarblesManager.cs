/*
 * Keeps the marble catalog, tracks which marbles are unlocked and manages the marble objects shown
 * under the player. The instance is set in Awake. Start then parses a JSON array from a text asset
 * into MarbleInfo entries, matches each entry to a sprite in Resources/Sprites by id, and marks an
 * entry unlocked if its price is 0 or its id appears in a semicolon-terminated string kept in
 * PlayerPrefs. Start also counts locked free-prize marbles and spawns the saved marble. While an
 * extra marble exists, it takes the place of the current one for material, properties and hiding.
 * Helper marbles are drawn without repeats from the unlocked ids, and that pool is rebuilt when
 * the first level loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using SimpleJSON;

public class MarblesManager : MonoBehaviour {
	public delegate void ExtraMarbleLoaded_Handler();

	public delegate void HelperLoaded_Handler(bool success);

	private static MarblesManager _instance;

	[SerializeField]
	private TextAsset marblesTextFile;
	private MarbleProperties currentMarble;
	private MarbleProperties extraMarble;

	/// <summary>
	/// Number of locked marbles flagged as a free prize; it goes down when such a marble is
	/// unlocked through UnlockMarble or RestoreMarbles.
	/// </summary>
	private int numberFreeMarblesAvailable;

	// Marbles
	private MarbleInfo[] myMarblesList;

	/// <summary>
	/// Ids still available as helpers; each pick removes its id, so a helper is not repeated until
	/// the list is rebuilt.
	/// </summary>
	private List<string> helpersAvailable = new List<string>();

	public static MarblesManager Instance {
		get {
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;

		var wholeList = JSON.Parse (marblesTextFile.text);
		// The "Marbly;" prefix makes the default marble count as unlocked; e.g. a stored
		// "Ruby;Jade;" becomes "Marbly;Ruby;Jade;".
		var marblesUnlocked = "Marbly;" + PlayerPrefsMC.GetString (PlayerPrefsKeys.MarbleIdsUlocked);

		Sprite[] marblesSprites = Resources.LoadAll<Sprite>("Sprites");
		// Sprite names are copied into a parallel array so Array.IndexOf can find a sprite by
		// marble id.
		var spriteNames = new string[marblesSprites.Length];
		for (int i = 0; i < spriteNames.Length; i++) {
			spriteNames[i] = marblesSprites[i].name;
		}

		myMarblesList = new MarbleInfo[wholeList.Count];

		int numberMarbles = wholeList.Count;
		for (int i = 0; i < numberMarbles; i++)
		{
			myMarblesList[i] = new MarbleInfo();
			myMarblesList[i].index = i;
			myMarblesList[i].id = wholeList[i][JsonKeys.Id].Value;
			myMarblesList[i].name = wholeList[i][JsonKeys.Name].Value;
			// When the name is empty, the id is used as the display name.
			if (myMarblesList[i].name == string.Empty) {
				myMarblesList[i].name = myMarblesList[i].id;
			}
			// Each id must match a sprite name; if no sprite matches, IndexOf returns -1 and the
			// array access throws IndexOutOfRangeException.
			myMarblesList[i].spriteImage = marblesSprites[Array.IndexOf(spriteNames, wholeList[i][JsonKeys.Id].Value)];
			myMarblesList[i].price = wholeList[i][JsonKeys.Price].AsInt;
            myMarblesList[i].nightMode = wholeList[i][JsonKeys.Night].AsBool;
            myMarblesList[i].customColor = wholeList[i][JsonKeys.CustomColor].AsBool;
            myMarblesList[i].customLight = wholeList[i][JsonKeys.CustomLight].AsBool;
            myMarblesList[i].unlocked = myMarblesList[i].price == 0 || marblesUnlocked.Contains(myMarblesList[i].id + ";");
            myMarblesList[i].prizeFree = wholeList[i][JsonKeys.FreePrize].AsBool;
            myMarblesList[i].CustomFeature = wholeList[i][JsonKeys.CustomFeature].Value;
            myMarblesList[i].SwitchPresent = wholeList[i][JsonKeys.Switch].AsBool;

			// currentMarble is still null here, so LoadMarble only spawns the marble and does not
			// rewrite the saved id.
			if(myMarblesList[i].id == CurrentMarbleId) {
				LoadMarble(myMarblesList[i]);
			}

            if(myMarblesList[i].unlocked == false && wholeList[i][JsonKeys.FreePrize].AsBool) {
                numberFreeMarblesAvailable ++;
            }
		}

		// Dropping this reference leaves only the sprites kept in MarbleInfo entries, so
		// UnloadUnusedAssets can free the rest.
		marblesSprites = null; // Release images from memory

		Resources.UnloadUnusedAssets();
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		switch (gameState) {
		case GameController.GameStates.LoadingFirstLevel:
			// AllMarblesAvailable builds a new list on each call, so these removals do not change
			// stored data; removing an id that is not present does nothing.
			helpersAvailable = AllMarblesAvailable;
			helpersAvailable.Remove (CurrentMarbleId);
			helpersAvailable.Remove (PlayerPrefsMC.GetString (PlayerPrefsKeys.ExtraMarbleA_ID));
			helpersAvailable.Remove (PlayerPrefsMC.GetString (PlayerPrefsKeys.ExtraMarbleB_ID));
			break;

		case GameController.GameStates.MarbleDestroyed:
			MarbleInvisible();
			break;
		}
	}

    public void LoadHelper(Transform helperTrans, HelperLoaded_Handler handler) {
        StartCoroutine(LoadHelper_CR(helperTrans, handler));
    }

    private IEnumerator LoadHelper_CR(Transform helperTrans, HelperLoaded_Handler handler)
    {
		// Reports true when a real marble was used as the helper and false when it falls back to
		// the ghost helper.
		if (helpersAvailable.Count > 0) {
			// We pick an available and different marble as a helper
            int randomIndex = UnityEngine.Random.Range(0, helpersAvailable.Count);
			string marbleId = helpersAvailable[randomIndex];
			helpersAvailable.RemoveAt (randomIndex);

            // Passing a string selects the overload below, and yielding it waits until the helper
            // is instantiated before the handler is called.
            yield return LoadHelper_CR(helperTrans, marbleId);

			handler(true);
		} else {
			// Load the ghost helper
			yield return LoadHelper_CR(helperTrans, "_GhostHelper");
			
			handler(false);
		}
    }

	/// <summary>
	/// Expects the same "id;" format as the local string; each matched id is appended and saved,
	/// and matched free-prize marbles reduce the free count.
	/// </summary>
	public void RestoreMarbles(string marbleIds_cloud)
	{
		string marbleIdsUnlocked = PlayerPrefsMC.GetString (PlayerPrefsKeys.MarbleIdsUlocked);

        int numberMarbles = myMarblesList.Length;
        for (int i = 0; i < numberMarbles; i++)
        {
            if (!myMarblesList[i].unlocked && marbleIds_cloud.Contains (myMarblesList[i].id + ";"))
            {
                myMarblesList[i].unlocked = true;
				marbleIdsUnlocked += myMarblesList[i].id + ";";
				PlayerPrefsMC.SetString (PlayerPrefsKeys.MarbleIdsUlocked, marbleIdsUnlocked);

				if(myMarblesList[i].prizeFree) {
					numberFreeMarblesAvailable --;
				}
            }
        }
	}

	/// <summary>
	/// Only the stored keys are removed; the unlock flags already loaded into memory keep their
	/// values.
	/// </summary>
	public void ResetMarbles()
	{
		PlayerPrefsMC.DeleteKey (PlayerPrefsKeys.MarbleId);
		PlayerPrefsMC.DeleteKey (PlayerPrefsKeys.MarbleIdsUlocked);
	}

	public MarbleInfo[] MarblesList
	{
		get {
			return myMarblesList;
		}
	}

	/// <summary>
	/// Needs currentMarble loaded; shows it again and destroys any extra marble.
	/// </summary>
	public void GoToHomePage()
	{
		currentMarble.gameObject.SetActive(true);
		if(extraMarble) {
			Destroy(extraMarble.gameObject);
		}
	}

    public string MarbleIdsUlocked
    {
        get
        {
            return PlayerPrefsMC.GetString(PlayerPrefsKeys.MarbleIdsUlocked);
        }
    }

	public Material GetVisibleMaterial()
	{
		// Once the extra marble has been destroyed, Unity's object check treats it as false, so
		// the current marble applies again.
		if (extraMarble) {
			return extraMarble.ShardMaterial;
		}
		return currentMarble.ShardMaterial;
	}

	public MarbleProperties MarbleProperty
	{
		get {
			if(extraMarble) {
				return extraMarble;
			}
			return currentMarble;
		}
	}

	public void MarbleInvisible()
	{
		if (extraMarble) {
			extraMarble.MarbleIsInvisible();
			extraMarble.gameObject.SetActive (false);
		} else {
			currentMarble.MarbleIsInvisible ();
			currentMarble.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Total unlocked marbles, including the current marble
	/// </summary>
	public int NumMarblesAvailable
	{
		// Scans the whole catalog on each call, so price-0 entries count as well.
		get {
			int numAvailable = 0;

			int numberMarbles = myMarblesList.Length;
			for (int i = 0; i < numberMarbles; i++)
			{
				if (myMarblesList [i].unlocked) {
					numAvailable ++;
				}
			}

			return numAvailable;
		}
	}

    /// <summary>
    /// Total available excluding the default marble
    /// </summary>
    public int NumMarblesBeenUnlocked
    {
        get {
            // Subtracts one for the default marble.
            return NumMarblesAvailable - 1;
        }
    }

	public List<string> AllMarblesAvailable
	{
		get {
			// Split leaves an empty last item after the final ';', which the next line removes;
			// e.g. "Marbly;Ruby;" gives ["Marbly","Ruby"].
			List<string> marbleIdsBeenUnlocked = new List<string>(("Marbly;" + PlayerPrefsMC.GetString (PlayerPrefsKeys.MarbleIdsUlocked)).Split (';'));
			marbleIdsBeenUnlocked.RemoveAt (marbleIdsBeenUnlocked.Count - 1);
			return marbleIdsBeenUnlocked;
		}
	}

	public int NumberFreeMarblesAvailable
	{
		get {
			return numberFreeMarblesAvailable;
		}
	}

	public string CurrentMarbleId {
		get {
			// Falls back to "Marbly" when no marble has been saved.
			return PlayerPrefsMC.GetString (PlayerPrefsKeys.MarbleId, "Marbly");
		}
	}

    /// <summary>
    /// List of available marbles for use
    /// </summary>
    public List<Sprite> GetMarblesAvailable()
    {
        // Sprites are returned in catalog order.
        List<Sprite> marblesAvailable = new List<Sprite>();
		int numberMarbles = myMarblesList.Length;
        for (int i = 0; i < numberMarbles; i++)
        {
            if (myMarblesList[i].unlocked)
            {
                marblesAvailable.Add(myMarblesList[i].spriteImage);
            }
        }
        return marblesAvailable;
    }

	/// <summary>
	/// Unlocks a random free marble still locked and returns its sprite
	/// </summary>
	public Sprite UnlockRandomFreeMarble()
	{
		List<MarbleInfo> freeMarblesAvailable = new List<MarbleInfo>();
		int numberMarbles = myMarblesList.Length;
		for (int i = 0; i < numberMarbles; i++)
		{
			if (!myMarblesList[i].unlocked && myMarblesList[i].prizeFree)
			{
				freeMarblesAvailable.Add(myMarblesList[i]);
			}
		}

		// When no locked free marble exists, Range(0, 0) returns 0 and indexing the empty list
		// throws ArgumentOutOfRangeException.
		int randomMarble = UnityEngine.Random.Range(0, freeMarblesAvailable.Count);
		UnlockMarble (freeMarblesAvailable [randomMarble], false);
		return freeMarblesAvailable [randomMarble].spriteImage;
	}

    public void LoadMarble(MarbleInfo marbleInfo_p)
    {
        // The saved id is written and the old object destroyed only when a marble already exists;
        // the first load from Start skips this.
        if (currentMarble)
        {
            PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleId, marbleInfo_p.id);
            Destroy(currentMarble.gameObject);
            Resources.UnloadUnusedAssets();
        }

		// Prefabs live at Resources/Marbles/<id> and are parented to the player with local
		// placement.
		var marblePrefab = Resources.Load<MarbleProperties>("Marbles/" + marbleInfo_p.id);
        currentMarble = Instantiate(marblePrefab, PlayerController.Instance.transform, false);
		// Takes the entry from myMarblesList by index, so Info points at the catalog's own object.
		currentMarble.Info = myMarblesList[marbleInfo_p.index];
    }

	public void LoadHelper(Transform heplerParent, string idHelper)
	{
		StartCoroutine(LoadHelper_CR(heplerParent, idHelper));
	}

	private IEnumerator LoadHelper_CR(Transform heplerParent, string idHelper)
	{
		// Loads asynchronously, instantiates under the given parent, then waits for the end of the
		// frame before the coroutine completes.
		ResourceRequest marbleRequest = Resources.LoadAsync ("Marbles/" + idHelper);
		yield return marbleRequest;

		Instantiate (marbleRequest.asset, heplerParent, false);
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Hides the current marble, loads the extra marble from Resources, then calls back
	/// </summary>
	public void LoadExtraMarble(string id, bool isNightMode, ExtraMarbleLoaded_Handler callback)
	{
		// Needs currentMarble loaded; hides it and disposes of any earlier extra marble before
		// loading the new one.
		currentMarble.gameObject.SetActive(false);
		if (extraMarble)
		{
			//dispose marble from previous theme
			Destroy (extraMarble.gameObject);
			Resources.UnloadUnusedAssets ();
		}

		StartCoroutine (LoadExtraMarble_CR (id, isNightMode, callback));
	}
		
	private IEnumerator LoadExtraMarble_CR(string id, bool isNightMode, ExtraMarbleLoaded_Handler callback)
	{
		ResourceRequest marbleRequest = Resources.LoadAsync<MarbleProperties>("Marbles/" + id);
		yield return marbleRequest;
	
		//instantiate new marble for current theme
		extraMarble = Instantiate (marbleRequest.asset, PlayerController.Instance.transform, false) as MarbleProperties;
		extraMarble.NightModeEnabled = isNightMode;
		callback();
	}
		
	public void UnloadExtraMarble()
	{
		// Needs an extra marble to be loaded, since it dereferences extraMarble directly.
		currentMarble.gameObject.SetActive (true);
		Destroy (extraMarble.gameObject);

		Resources.UnloadUnusedAssets ();
	}

	public void UnlockMarble(MarbleInfo marbleInfo_p, bool loadIt = false)
	{
		// Appends "id;" so the string keeps the format read by Start and AllMarblesAvailable.
		string marbleIdsUnlocked = PlayerPrefsMC.GetString (PlayerPrefsKeys.MarbleIdsUlocked) + marbleInfo_p.id + ";";
		PlayerPrefsMC.SetString (PlayerPrefsKeys.MarbleIdsUlocked, marbleIdsUnlocked);

		myMarblesList [marbleInfo_p.index].unlocked = true;

		if (marbleInfo_p.prizeFree) {
			numberFreeMarblesAvailable --;
		}

		if (loadIt) {
			// Load the marble in the scene
			LoadMarble (marbleInfo_p);
		}
	}

	/// <summary>
	/// Loads all sprites on each call and returns null when no name matches.
	/// </summary>
	public Sprite GetMarbleSprite(string marbleId)
	{
		Sprite[] marblesSprites = Resources.LoadAll<Sprite>("Sprites");
		for (int i = 0; i < marblesSprites.Length; i++)
		{
			if (marblesSprites[i].name == marbleId)
			{
				return marblesSprites[i];
			}
		}
		return null;
	}
}

/// <summary>
/// Plain data for one catalog entry; index is its position in myMarblesList and is used to write
/// changes back.
/// </summary>
public class MarbleInfo
{
    public int index;
	public string id;
    public string name;
    public Sprite spriteImage;
    public int price;
    public bool unlocked;
	public bool prizeFree;
    public bool nightMode;
    public bool customColor;
    public bool customLight;
	public string CustomFeature;
	public bool SwitchPresent;
}
