/*
 * Represents each change of a character's state by spawning the prefab for the new state in place
 * of the old object. The new object inherits the old one's direction, AI, walking data, sprite
 * look, velocity and attached power-ups, and then the old object is destroyed. Live sheep are kept
 * in a SortedList keyed by sprite sorting order, and enemies in a list. New, killed and exited
 * sheep are reported to a GameRulesController when Awake found one. Elixirs chosen with
 * SetActiveElixir are applied by GiveElixirToSheep, which limits repeat doses per sheep ID before
 * calling GiveElixirToSheepNoCheck to do the swap, the jump or the power-up.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Tint given to the water-splash prefab's sprite when ShowEffect is called with "lavaSplash",
	/// which reuses that prefab.
	/// </summary>
	public Color LavaSplashColor;
    public GameObject loadingPrefab;
	public GameObject reporterPrefab;
	public GameObject sheepAudioSourcePrefab;
	public GameObject AudioControllerPrefab;
	public AudioMixer AudioMixer;

    public GameObject waitingSheepPrefab;
	public GameObject walkingSheepPrefab;
    public GameObject deadSheepPrefab;
	public GameObject deadBackSheepPrefab;
	public GameObject bloodlyDeadSheepPrefab;
	public GameObject bloodlyDeadSheep2Prefab;
	public GameObject burnedDeadSheepPrefab;
	public GameObject exitingSheepPrefab;
	public GameObject runningSheepPrefab;
	public GameObject runningToEndSheepPrefab;
	public GameObject fallingSheepPrefab;
	public GameObject fallingHappySheepPrefab;
	public GameObject angelSheepPrefab;
	public GameObject bubbleSheepPrefab;
	public GameObject explosionSheepPrefab;
	public GameObject explosion2SheepPrefab;
	public GameObject explosion4SheepPrefab;
	public GameObject explosion5SheepPrefab;
	public GameObject explosion6SheepPrefab;
	public GameObject explosion7SheepPrefab;
	public GameObject stoneSheepPrefab;
	public GameObject bigcandySheepPrefab;
	public GameObject smallJumpingSheepPrefab;
	public GameObject throwingSheepPrefab;
	public GameObject happyAngelSheepPrefab;
	public GameObject AirFlowTopSheepPrefab;
	public GameObject AirFlowHorizontalSheepPrefab;
	public GameObject PouSheepPrefab;
	public GameObject PunchingSheepPrefab;

	/// <summary>
	/// Null until SetActiveElixir runs; while it is null, GiveElixirToSheep shakes the elixir GUI
	/// and refuses.
	/// </summary>
	private ElixirToggleController _activeElixir;

	public GameObject waitingWolfPrefab;
	public GameObject walkingWolfPrefab;
	public GameObject runningWolfPrefab;
	public GameObject fallingWolfPrefab;
	public GameObject dyingWolfPrefab;
	public GameObject killingSheepWolfPrefab;

	public GameObject flyingBatPrefab;
	public GameObject flyingoutBatPrefab;
	public GameObject hittingBatPrefab;

	public GameObject WalkingArmsInFrontBadGuyPrefab;
	public GameObject DancingBadGuyPrefab;
	public GameObject TalkingBadGuyPrefab;
	public GameObject AcknowledgingBadGuyPrefab;

	public GameObject SmokeFloorPrefab;
	public GameObject SmokeCollapsePrefab;
	public GameObject puffEffectPrefab;
	public GameObject puffBrightEffectPrefab;
	public GameObject waterSplashEffectPrefab;
	public GameObject burnedSmokeEffectPrefab;
	public GameObject ashesExplosionEffectPrefab;
	public GameObject electricityExplosionEffectPrefab;
	public GameObject greenHealthUpEffectPrefab;
	public GameObject goUndergroundSmokeEffectPrefab;
	public GameObject puffFireworksEffectPrefab;

	public GameObject electricityPowerUpPrefab;
	public GameObject healthUpPowerUpPrefab;

	/// <summary>
	/// ThrowFlowers picks from this array uniformly, so it must hold at least one prefab whenever
	/// flowers are thrown.
	/// </summary>
	public GameObject[] FlowersPrefab;

    /// <summary>
    /// Keys are sprite sorting orders handed out by RegisterSheep, so each live sheep has its own
    /// key. Because the keys descend (-2, -4, -6…), Values lists the newest sheep first.
    /// </summary>
    private SortedList<int, GameObject> _sheeps;
	private List<GameObject> _enemies;
	private GameRulesController _gameRulesController;
	private InGameGUIController _inGameGUIController;
	/// <summary>
	/// While true, InstantiateSheep turns requests for "walking" or "waiting" into "runningtoend",
	/// so sheep created during the mode run too.
	/// </summary>
	private bool _runningToEndSheep;
	/// <summary>
	/// Starts at 0 and drops by 2 on each registration. The odd order just above a sheep (order +
	/// 1), which GivePowerUpToSheep gives a power-up, therefore never equals another registered
	/// sheep's order.
	/// </summary>
	private int _lastSheepSortingOrder;
    /// <summary>
    /// Sheep IDs that recently took an elixir; GiveElixirToSheep calls ClearExpired with
    /// TimeBetweenTwoElixir before each lookup.
    /// </summary>
    private ExpiryList<int> _sheepWithRecentElixir;

	/// <summary>
	/// For the Jump elixir, x is multiplied by the facing direction and the result is rotated by
	/// the sheep's rotation. A sheep facing -1 gets (-240, 360) before rotation.
	/// </summary>
	public Vector2 JumpSheepForce = new Vector2(240, 360);
    public float TimeBetweenTwoElixir = 1;

    /// <summary>
    /// Looks the manager up by the scene object name "GameManager", so that exact name is required.
    /// </summary>
    public static GameManager FindGameManagerObject() {
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	/// <summary>
	/// Fixed sheep size; the Jump elixir uses half its height (0.495) to place floor smoke under
	/// the sheep.
	/// </summary>
	public Vector2 GetSheepSize() {
		return new Vector2(1.21f, 0.99f);
    }

	public bool IgnoreDestroyOnOutsideLevel { get; set; }

    /// <summary>
    /// Creates the sheep and enemy collections before any RegisterSheep or RegisterEnemy call can
    /// use them. It also caches the rules and GUI controllers; the rules controller is tested for
    /// presence before each use.
    /// </summary>
    public void Awake() {
		EnsureReporterIsHere();
		EnsureAudioControllerIsHere();
        IgnoreDestroyOnOutsideLevel = false;
		_sheeps = new SortedList<int, GameObject>();
		_enemies = new List<GameObject>();
        _sheepWithRecentElixir = new ExpiryList<int>();
        _gameRulesController = GameRulesController.FindGameRulesControllerObject();
		_inGameGUIController = InGameGUIController.FindInGameGUIControllerObject();
	}

	private void EnsureReporterIsHere() {
		// The reporter is spawned only in debug builds and only when one does not already exist.
		if (Debug.isDebugBuild && !Reporter.created) {
			Instantiate(reporterPrefab);
		}
	}

	private void EnsureAudioControllerIsHere() {
		// Makes sure an AudioController instance exists before the static AudioController.Play
		// calls below run.
		if (!SingletonMonoBehaviour<AudioController>.DoesInstanceExist()) {
			Instantiate(AudioControllerPrefab);
		}
	}

	/// <summary>
	/// Returns the SortedList's live Values view, not a copy. Callers that change sheep states
	/// while enumerating must copy it first, as ChangeSheepToRunningToEndSheep does.
	/// </summary>
	public IEnumerable<GameObject> GetSheeps() {
		return _sheeps.Values;
	}

	/// <summary>
	/// Registered sheep killed this way become "dead", and ChangeSheepState counts the kill.
	/// Registered sheep removed without killing are still reported as killed, because DestroySheep
	/// gets sheepExited false. Enemies killed this way go through ChangeEnemyState("dead").
	/// Unregistered objects are simply destroyed.
	/// </summary>
	public void DestroyGameObject(GameObject gameObject, bool byKilling = false) {
		if (_sheeps.Values.Contains(gameObject)) {
			if (byKilling) {
				ChangeSheepState("dead", gameObject);
			} else {
				DestroySheep(gameObject, false);
			}
		} else if (_enemies.Contains(gameObject)) {
			if (byKilling) {
				ChangeEnemyState("dead", gameObject);
			} else {
				DestroyEnemy(gameObject);
			}
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Duplicate calls are ignored. The first sheep registered gets sorting order -2, the next -4,
	/// and so on, so later sheep draw behind earlier ones. The object needs a SpriteRenderer on
	/// itself or its first child.
	/// </summary>
	public void RegisterSheep(GameObject sheep) {
		if (!_sheeps.Values.Contains(sheep)) {
			var sheepSpriteRenderer = GetSpriteRenderer(sheep);
			_lastSheepSortingOrder = _lastSheepSortingOrder - 2;
			sheepSpriteRenderer.sortingOrder = _lastSheepSortingOrder;
			_sheeps.Add(sheepSpriteRenderer.sortingOrder, sheep);
			if (_gameRulesController) {
				_gameRulesController.NewSheepInLevel();
			}
		}
	}

	public void RegisterEnemy(GameObject enemy) {
		if (!_enemies.Contains(enemy)) {
			_enemies.Add(enemy);
		}
	}

	/// <summary>
	/// Maps a state name to its prefab and throws on any unknown name. It then sets the facing
	/// direction, hands the previous SheepAI (null for a fresh sheep) to SheepAI.Init, and copies
	/// walking data from copyFromSheep when one is given.
	/// </summary>
	private GameObject InstantiateSheep(string state, Vector3 position, int direction,
			Quaternion rotation, GameObject copyFromSheep, SheepAI oldSheepAI) {
		GameObject sheepPrefabToInstantiate;
		var startWithRandomFrame = false;

		// The replaced state is also what SheepAI.Init receives, so the AI sees "runningtoend" and
		// not the state the caller asked for.
		if (_runningToEndSheep) {
			if (state == "walking" || state == "waiting") {
				state = "runningtoend";
			}
		}

		switch (state) {
			case "walking":
				sheepPrefabToInstantiate = walkingSheepPrefab;
				startWithRandomFrame = true;
				break;
			case "waiting":
				sheepPrefabToInstantiate = waitingSheepPrefab;
				startWithRandomFrame = true;
				break;
			case "dead":
				// The dead and bloodlydead states each pick one of two prefab variants at random.
				if (Random.value > 0.5f) {
					sheepPrefabToInstantiate = deadSheepPrefab;
				} else {
					sheepPrefabToInstantiate = deadBackSheepPrefab;
				}
				// A dead sheep always lies upright, whatever rotation the caller passed.
				rotation = Quaternion.identity;
				break;
			case "bloodlydead":
				if (Random.value > 0.5f) {
					sheepPrefabToInstantiate = bloodlyDeadSheepPrefab;
				} else {
					sheepPrefabToInstantiate = bloodlyDeadSheep2Prefab;
				}
				break;
			case "exiting":
				sheepPrefabToInstantiate = exitingSheepPrefab;
				break;
			case "running":
				sheepPrefabToInstantiate = runningSheepPrefab;
				break;
			case "runningtoend":
				sheepPrefabToInstantiate = runningToEndSheepPrefab;
				startWithRandomFrame = true;
				break;
			case "falling":
				sheepPrefabToInstantiate = fallingSheepPrefab;
				break;
			case "fallinghappy":
				sheepPrefabToInstantiate = fallingHappySheepPrefab;
				break;
			case "smalljumping":
				sheepPrefabToInstantiate = smallJumpingSheepPrefab;
				break;
			case "angel":
				sheepPrefabToInstantiate = angelSheepPrefab;
				break;
			case "bubble":
				sheepPrefabToInstantiate = bubbleSheepPrefab;
				break;
			case "burneddead":
				sheepPrefabToInstantiate = burnedDeadSheepPrefab;
				break;
			case "explosion":
				sheepPrefabToInstantiate = explosion6SheepPrefab;
				break;
			case "stone":
				sheepPrefabToInstantiate = stoneSheepPrefab;
				// The stone prefab is spawned 0.1 units lower than the given position.
				position += new Vector3(0, -0.1f, 0);
				break;
			case "throwing":
				sheepPrefabToInstantiate = throwingSheepPrefab;
				break;
			case "bigcandy":
				sheepPrefabToInstantiate = bigcandySheepPrefab;
				break;
			case "happyangel":
				sheepPrefabToInstantiate = happyAngelSheepPrefab;
				break;
			case "airflowtop":
				sheepPrefabToInstantiate = AirFlowTopSheepPrefab;
				break;
			case "airflowhorizontal":
				sheepPrefabToInstantiate = AirFlowHorizontalSheepPrefab;
				break;
			case "pou":
				sheepPrefabToInstantiate = PouSheepPrefab;
				break;
			case "punching":
				sheepPrefabToInstantiate = PunchingSheepPrefab;
				break;
			default:
				throw new System.Exception($"Undefined sheep state: {state}");
		}
		var instantiatedSheep = Instantiate(sheepPrefabToInstantiate, position, rotation);

		var flippableCharacterComponent = instantiatedSheep.GetComponent<FlippableCharacter>();
		if (flippableCharacterComponent) {
			flippableCharacterComponent.SetDirection(direction);
		}

		var sheepAIComponent = instantiatedSheep.GetComponent<SheepAI>();
		if (sheepAIComponent) {
			sheepAIComponent.Init(state, oldSheepAI);
		}

		var walkingCharacterComponent = instantiatedSheep.GetComponent<WalkingCharacter>();
		// Walking data is carried over only during a state change; CreateSheep passes null here.
		if (walkingCharacterComponent && copyFromSheep) {
			walkingCharacterComponent.Init(copyFromSheep.GetComponent<WalkingCharacter>());
		}

		// Spreads many copies of the same looping animation across different frames.
		if (startWithRandomFrame) {
			StartAnimationAtRandomFrame(instantiatedSheep);
		}

		return instantiatedSheep;
	}

	/// <summary>
	/// Works like InstantiateSheep for the four bad-guy states and has no AI initialisation step.
	/// </summary>
	private GameObject InstantiateBadGuy(string state, Vector3 position,
		int direction, Quaternion rotation, GameObject copyFromBadGuy) {
		GameObject badGuyPrefabToInstantiate;
		var startWithRandomFrame = false;

		switch (state) {
			case "WalkingArmsInFront":
				badGuyPrefabToInstantiate = WalkingArmsInFrontBadGuyPrefab;
				break;
			case "Dancing":
				badGuyPrefabToInstantiate = DancingBadGuyPrefab;
				break;
			case "Talking":
				badGuyPrefabToInstantiate = TalkingBadGuyPrefab;
				break;
			case "Acknowledging":
				badGuyPrefabToInstantiate = AcknowledgingBadGuyPrefab;
				break;
			default:
				throw new System.Exception($"Undefined badguy state: {state}");
		}
		var instantiatedBadGuy = Instantiate(badGuyPrefabToInstantiate, position, rotation);

		var flippableCharacterComponent = instantiatedBadGuy.GetComponent<FlippableCharacter>();
		if (flippableCharacterComponent) {
			flippableCharacterComponent.SetDirection(direction);
		}
		var walkingCharacterComponent = instantiatedBadGuy.GetComponent<WalkingCharacter>();
		if (walkingCharacterComponent && copyFromBadGuy) {
			walkingCharacterComponent.Init(copyFromBadGuy.GetComponent<WalkingCharacter>());
		}

		if (startWithRandomFrame) {
			StartAnimationAtRandomFrame(instantiatedBadGuy);
		}

		return instantiatedBadGuy;
	}

	/// <summary>
	/// "dead" and "dying" share the dying wolf prefab. Every wolf prefab needs a
	/// FlippableCharacter, since its direction is set without a presence check.
	/// </summary>
	private GameObject InstantiateEnemy(string state, Vector3 position, int direction,
			Quaternion rotation, WolfAI oldWolfAI) {
		GameObject enemyPrefabToInstantiate;
		
		var startWithRandomFrame = false;
		
		switch (state) {
			case "walking":
				enemyPrefabToInstantiate = walkingWolfPrefab;
				startWithRandomFrame = true;
				break;
			case "waiting":
				enemyPrefabToInstantiate = waitingWolfPrefab;
				startWithRandomFrame = true;
				break;
			case "killing":
				enemyPrefabToInstantiate = killingSheepWolfPrefab;
				break;
			case "running":
				enemyPrefabToInstantiate = runningWolfPrefab;
				break;
			case "falling":
				enemyPrefabToInstantiate = fallingWolfPrefab;
				break;
			case "dead":
			case "dying":
				enemyPrefabToInstantiate = dyingWolfPrefab;
				break;
			default:
				throw new System.Exception($"Undefined enemy state: {state}");
		}
		var instantiatedEnemy = Instantiate(enemyPrefabToInstantiate, position, rotation);
		var flippableCharacterComponent = instantiatedEnemy.GetComponent<FlippableCharacter>();
		flippableCharacterComponent.SetDirection(direction);

		var wolfAIComponent = instantiatedEnemy.GetComponent<WolfAI>();
		if (wolfAIComponent) {
			wolfAIComponent.Init(state, oldWolfAI);
		}
		
		if (startWithRandomFrame) {
			StartAnimationAtRandomFrame(instantiatedEnemy);
		}

		return instantiatedEnemy;
	}

	/// <summary>
	/// Bats accept only "flying", "flyingout" and "hitting". As with wolves, every bat prefab needs
	/// a FlippableCharacter.
	/// </summary>
	private GameObject InstantiateBat(string state, Vector3 position, int direction,
			Quaternion rotation, BatAI oldBatAI) {
		GameObject enemyPrefabToInstantiate;
		
		var startWithRandomFrame = false;
		
		switch (state) {
			case "flying":
				enemyPrefabToInstantiate = flyingBatPrefab;
				startWithRandomFrame = true;
				break;
			case "flyingout":
				enemyPrefabToInstantiate = flyingoutBatPrefab;
				startWithRandomFrame = true;
				break;
			case "hitting":
				enemyPrefabToInstantiate = hittingBatPrefab;
				break;
			default:
				throw new System.Exception($"Undefined bat enemy state: {state}");
		}
		var instantiatedEnemy = Instantiate(enemyPrefabToInstantiate, position, rotation);
		var flippableCharacterComponent = instantiatedEnemy.GetComponent<FlippableCharacter>();
		flippableCharacterComponent.SetDirection(direction);

		var batAIComponent = instantiatedEnemy.GetComponent<BatAI>();
		if (batAIComponent) {
			batAIComponent.Init(state, oldBatAI);
		}
		
		if (startWithRandomFrame) {
			StartAnimationAtRandomFrame(instantiatedEnemy);
		}

		return instantiatedEnemy;
	}

	/// <summary>
	/// A state hash of 0 restarts the current state at a random normalized time between 0 and 1.
	/// Objects with no Animator are left untouched.
	/// </summary>
	public static void StartAnimationAtRandomFrame(GameObject gameObject) {
		var animator = gameObject.GetComponent<Animator>();
		if (animator == null) {
			return;
		}
		animator.Play(0, -1, Random.Range(0.0f, 1.0f));
	}

	/// <summary>
	/// Listed states leave the live sheep list: ChangeSheepState removes the old sheep through
	/// DestroySheep, and CreateSheep never registers them. Every other state keeps its slot in
	/// _sheeps.
	/// </summary>
	private bool IsARealSheep(string state) {
		return state != "angel" &&
				state != "happyangel" &&
				state != "dead" &&
				state != "bloodlydead" &&
				state != "burneddead" &&
				state != "exiting" &&
				state != "explosion" &&
				state != "stone" &&
				state != "bigcandy";
	}

	/// <summary>
	/// Sheep created in a listed non-real state are spawned but never registered and never reported
	/// to NewSheepInLevel.
	/// </summary>
	public GameObject CreateSheep(string state, Vector3 position, int direction, Quaternion rotation) {
        var instantiatedSheep = InstantiateSheep(state, position, direction, rotation, null, null);
	    if (IsARealSheep(state)) {
	        RegisterSheep(instantiatedSheep);
	    }
	    return instantiatedSheep;
	}

	/// <summary>
	/// Same as the overload below, using the sheep's current position and rotation.
	/// </summary>
	public GameObject ChangeSheepState(string nextState, GameObject actualSheep, bool nothingIfSameState = false) {
		return ChangeSheepState(nextState, actualSheep, actualSheep.transform.position, actualSheep.transform.rotation, nothingIfSameState);
	}

	/// <summary>
	/// With nothingIfSameState set and the state unchanged, the original object is returned.
	/// Callers such as GiveElixirToSheep detect that no-op by reference equality.
	/// </summary>
	public GameObject ChangeSheepState(string nextState, GameObject actualSheep, Vector3 position,
			Quaternion rotation, bool nothingIfSameState = false) {
		var sheepAI = actualSheep.GetComponent<SheepAI>();
		if (nothingIfSameState && sheepAI.GetState() == nextState) {
			return actualSheep;
		}
		var direction = actualSheep.GetComponent<FlippableCharacter>().direction;
		var newSheep = this.InstantiateSheep(nextState, position, direction, rotation, actualSheep, sheepAI);
		// A sheep missing from the list is first added under its current sorting order, so the
		// removal and kill counting below can find it; that order must not already be a key.
		var indexInSheepList = _sheeps.IndexOfValue(actualSheep);
		if (indexInSheepList == -1) {
			indexInSheepList = _sheeps.Count;
			var actualSheepSpriteRenderer = GetSpriteRenderer(actualSheep);
			_sheeps.Add(actualSheepSpriteRenderer.sortingOrder, actualSheep);
		}
        // Exits are reported here, and DestroySheep is then told the sheep exited so the sheep is
        // not also counted as killed.
        if (nextState == "exiting" && _gameRulesController) {
            _gameRulesController.SheepExited();
        }
	    var isARealSheep = IsARealSheep(nextState);
		// Real sheep keep the old sorting order, while non-real results keep their prefab's order.
		// The returned old order is the key used next to swap the new object into the same slot.
		var usedSortingOrder = CopySpriteRendererProperties(actualSheep, newSheep, isARealSheep);
		if (isARealSheep) {
            // Power-ups are moved over before the old sheep is destroyed, because destroying a
            // GameObject also destroys its children.
            CopyPowerUp(actualSheep, newSheep);
			_sheeps[usedSortingOrder] = newSheep;
			var newSheepRigidbody = newSheep.GetComponent<Rigidbody2D>();
			var actualSheepRigidbody = actualSheep.GetComponent<Rigidbody2D>();
			if (newSheepRigidbody && actualSheepRigidbody) {
				// Carries speed and spin into the new body so the change of state does not stop
				// the sheep.
				newSheepRigidbody.velocity = actualSheepRigidbody.velocity;
				newSheepRigidbody.angularVelocity = actualSheepRigidbody.angularVelocity;
			}
			Destroy(actualSheep);
		} else {
			// Removes the old sheep from the list and, unless it exited, reports a kill. Turning
			// into angel, stone, bigcandy or explosion therefore counts as a kill, just like
			// "dead".
			this.DestroySheep(actualSheep, nextState == "exiting");
		}
		return newSheep;
	}

	public GameObject ChangeBadGuyState(string nextState, GameObject actualBadGuy) {
		return ChangeBadGuyState(nextState, actualBadGuy, actualBadGuy.transform.position, actualBadGuy.transform.rotation);
	}

	/// <summary>
	/// Bad guys are not kept in any list, so this only swaps prefabs, copying the sorting order,
	/// material, colour and velocities.
	/// </summary>
	public GameObject ChangeBadGuyState(string nextState, GameObject actualBadGuy, Vector3 position,
		Quaternion rotation) {
		var direction = actualBadGuy.GetComponent<FlippableCharacter>().direction;
		var newBadGuy = this.InstantiateBadGuy(nextState, position, direction, rotation, actualBadGuy);
		CopySpriteRendererProperties(actualBadGuy, newBadGuy);
		var newBadGuyRigidbody = newBadGuy.GetComponent<Rigidbody2D>();
		var actualBadGuyRigidbody = actualBadGuy.GetComponent<Rigidbody2D>();
		if (newBadGuyRigidbody && actualBadGuyRigidbody) {
			newBadGuyRigidbody.velocity = actualBadGuyRigidbody.velocity;
			newBadGuyRigidbody.angularVelocity = actualBadGuyRigidbody.angularVelocity;
		}
		Destroy(actualBadGuy);
		return newBadGuy;
	}

	/// <summary>
	/// Only "dead" removes the old wolf from _enemies; other transitions just destroy it. The new
	/// wolf is not added to _enemies here, and no sprite properties are copied.
	/// </summary>
	public GameObject ChangeEnemyState(string nextState, GameObject actualEnemy) {
		var direction = actualEnemy.GetComponent<FlippableCharacter>().direction;
		var wolfAI = actualEnemy.GetComponent<WolfAI>();
		var newEnemy = this.InstantiateEnemy(nextState, actualEnemy.transform.position,
			direction, actualEnemy.transform.rotation, wolfAI);

		var destroyInstantly = true;
		if (nextState == "dead") {
			destroyInstantly = false;
		}
		if (destroyInstantly) {
			Destroy(actualEnemy);
		} else {
			this.DestroyEnemy(actualEnemy);
		}

		return newEnemy;
	}

    /// <summary>
    /// Unlike ChangeEnemyState, this copies the old bat's sorting order, material and colour onto
    /// the new bat.
    /// </summary>
    public GameObject ChangeBatState(string nextState, GameObject actualEnemy) {
		var direction = actualEnemy.GetComponent<FlippableCharacter>().direction;
		var batAI = actualEnemy.GetComponent<BatAI>();

		var newBat = this.InstantiateBat(nextState, actualEnemy.transform.position,
			direction, actualEnemy.transform.rotation, batAI);

		var destroyInstantly = true;
		if (nextState == "dead") {
			destroyInstantly = false;
		}

		CopySpriteRendererProperties(actualEnemy, newBat);
		
		if (destroyInstantly) {
			Destroy(actualEnemy);
		} else {
			this.DestroyEnemy(actualEnemy);
		}

		return newBat;
	}

	/// <summary>
	/// Returns the old sorting order even when copySortingOrder is false, because ChangeSheepState
	/// needs it as the list key in both cases.
	/// </summary>
	private int CopySpriteRendererProperties(GameObject actualSheep, GameObject newSheep,
			bool copySortingOrder = true) {
		var actualSheepSpriteRenderer = GetSpriteRenderer(actualSheep);

		SetSpriteRendererProperties(newSheep, actualSheepSpriteRenderer.sortingOrder,
			actualSheepSpriteRenderer.sharedMaterial, actualSheepSpriteRenderer.color, copySortingOrder);

		return actualSheepSpriteRenderer.sortingOrder;
	}

	/// <summary>
	/// Does nothing when no SpriteRenderer is found. The material is assigned as sharedMaterial, so
	/// both objects use the same material asset.
	/// </summary>
	public void SetSpriteRendererProperties(GameObject newSheep, int sortingOrder, Material material,
			Color color, bool copySortingOrder = true) {
		var newSheepSpriteRenderer = this.GetSpriteRenderer(newSheep);
		if (newSheepSpriteRenderer == null) {
			return;
		}
		if (copySortingOrder) {
			newSheepSpriteRenderer.sortingOrder = sortingOrder;
		}
		newSheepSpriteRenderer.sharedMaterial = material;
		newSheepSpriteRenderer.color = color;
	}

    /// <summary>
    /// Tagged children are collected first and reparented afterwards, since changing parents while
    /// looping over the transform would alter the child list being walked.
    /// </summary>
    private void CopyPowerUp(GameObject actualSheep, GameObject newSheep) {
        var powerUps = new List<GameObject>();
        foreach (Transform t in actualSheep.transform) {
            if (t.gameObject.tag == "PowerUp") {
                powerUps.Add(t.gameObject);
            }
        }
        foreach (var powerUp in powerUps) {
            powerUp.transform.SetParent(newSheep.transform);
        }
    }

    /// <summary>
    /// Looks on the object itself, then on its first child only. Objects with neither a renderer
    /// nor any child cannot be passed, because GetChild(0) fails on a childless transform.
    /// </summary>
    public SpriteRenderer GetSpriteRenderer(GameObject gameObject) {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null) {
            Transform childTransform = gameObject.transform.GetChild(0);
            spriteRenderer = childTransform.GetComponent<SpriteRenderer>();
        }
        return spriteRenderer;
    }

	/// <summary>
	/// The sheep must be registered: IndexOfValue returns -1 for an unknown sheep, and RemoveAt(-1)
	/// throws.
	/// </summary>
	private void DestroySheep(GameObject sheep, bool sheepExited) {
		var indexInSheepList = _sheeps.IndexOfValue(sheep);
		_sheeps.RemoveAt(indexInSheepList);
		Destroy(sheep);

		if (_gameRulesController && !sheepExited) {
			_gameRulesController.SheepKilled();
		}
	}

	/// <summary>
	/// Removing an enemy that is not in the list is a no-op; the object is destroyed either way.
	/// </summary>
	private void DestroyEnemy(GameObject enemy) {
		_enemies.Remove(enemy);
		Destroy(enemy);
	}

	public void ShowEffectGoUndergroundSmoke(Transform t) {
		this.ShowEffect("goUndergroundSmoke", t.position, t.rotation);
	}

	/// <summary>
	/// Some effects also play a sound cue. "lavaSplash" reuses the water-splash prefab, tinted with
	/// LavaSplashColor after it is spawned. Unknown names throw.
	/// </summary>
	public GameObject ShowEffect(string name, Vector3 position, Quaternion rotation) {
		GameObject prefabToInstantiate;
		switch (name) {
			case "smokefloor":
				prefabToInstantiate = SmokeFloorPrefab;
				break;
			case "puff":
				prefabToInstantiate = puffEffectPrefab;
				AudioController.Play("GiveElixirSmoke");
				break;
			case "puffFireworks":
				prefabToInstantiate = puffFireworksEffectPrefab;
				break;
			case "puffBright":
				prefabToInstantiate = puffBrightEffectPrefab;
				break;
			case "waterSplash":
				prefabToInstantiate = waterSplashEffectPrefab;
				AudioController.Play("WaterSplash");
				break;
			case "lavaSplash":
				prefabToInstantiate = waterSplashEffectPrefab;
				AudioController.Play("LavaSplash");
				break;
			case "smokecollapse":
				prefabToInstantiate = SmokeCollapsePrefab;
				break;
			case "ashesExplosion":
				prefabToInstantiate = ashesExplosionEffectPrefab;
				break;
			case "electricityExplosion":
				prefabToInstantiate = electricityExplosionEffectPrefab;
				break;
			case "burnedSmoke":
				prefabToInstantiate = burnedSmokeEffectPrefab;
				break;
			case "greenHealthUp":
				prefabToInstantiate = greenHealthUpEffectPrefab;
				break;
			case "goUndergroundSmoke":
				prefabToInstantiate = goUndergroundSmokeEffectPrefab;
				break;
			default:
				throw new System.Exception($"Undefined effect: {name}");
		}
		var instantiatedEffect = Instantiate(prefabToInstantiate, position, rotation);
		if (name == "lavaSplash")
		{
			this.GetSpriteRenderer(instantiatedEffect).color = LavaSplashColor;
		}

		return instantiatedEffect;
	}

	/// <summary>
	/// Spawns the effect with no rotation.
	/// </summary>
	public GameObject ShowEffect(string name, Vector3 position) {
		return this.ShowEffect(name, position, Quaternion.identity);
	}

	/// <summary>
	/// Each flower gets a random prefab, a random whole-degree spin, an impulse between
	/// forceMagnitude and forceMagnitude + randomForceMagnitude, and a random tilt to either side.
	/// With the default angles the tilt lies between 10 and 30 degrees, or between -10 and -30 when
	/// mirrored. Each flower prefab needs a Rigidbody2D.
	/// </summary>
	public void ThrowFlowers(Vector3 position, Vector2 direction, int nb,
			float forceMagnitude = 0.1f, float randomForceMagnitude = 0.05f,
			float randomAngleMin = 20.0f, float randomAngleMax = 40.0f) {
		direction.Normalize();
		for (var i = 0; i < nb; i++) {
			var numFlower = Random.Range(0, FlowersPrefab.Length);
			var flower = Instantiate(FlowersPrefab[numFlower], position,
					Quaternion.Euler(0, 0, Random.Range(0, 360)));

			var flowerRigidBody = flower.GetComponent<Rigidbody2D>();

			var force = direction * Random.Range(forceMagnitude, forceMagnitude + randomForceMagnitude);

			var mirror = ((Random.value > 0.5f) ? -1 : 1);
			var angleMin = (randomAngleMin / 2) * mirror;
			var angleMax = (randomAngleMax / 2) * mirror;
			var angleDiff = Random.Range(angleMin, angleMin + angleMax);
			force = Quaternion.Euler(0, 0, angleDiff) * force;

			flowerRigidBody.AddForce(force, ForceMode2D.Impulse);
		}
	}

	public void ExplodeAllSheeps() {
		// Explodes a random sheep after 1 s and then every 0.1 s, so 20 sheep are gone by about
		// 2.9 s. Nothing here cancels the repetition; KillASheep simply returns once the list is
		// empty.
		InvokeRepeating("KillASheep", 1.0f, 0.1f);
	}

	public void SetRunningToEndSheep(bool actif) {
		// The flag is set before the coroutine starts, so sheep spawned in the meantime are
		// already redirected by InstantiateSheep.
		this._runningToEndSheep = actif;
		this.StartCoroutine(ChangeSheepToRunningToEndSheep());
	}

	public bool IsRunningToEndSheep() {
		return _runningToEndSheep;
	}

	/// <summary>
	/// After 0.02 s, converts at most 5 matching sheep per pass, oldest first, and starts another
	/// pass whenever a pass hits 5. For example, 12 walking sheep are converted in passes of 5, 5
	/// and 2. When the mode is switched off, stateToFind2 stays null, so only "runningtoend" sheep
	/// match.
	/// </summary>
	public IEnumerator ChangeSheepToRunningToEndSheep() {
		yield return new WaitForSeconds(0.02f);
		string stateToFind;
		string stateToFind2 = null;
		string targetState;
		if (_runningToEndSheep) {
			stateToFind = "walking";
			stateToFind2 = "waiting";
			targetState = "runningtoend";
		} else {
			stateToFind = "runningtoend";
			targetState = "walking";
		}
		var changed = 0;
		// Works on a copy, because ChangeSheepState writes into _sheeps, and that would break
		// enumeration of the live Values. Reversing the copy makes the oldest sheep (highest key)
		// come first.
		var sheeps = new List<GameObject>(_sheeps.Values);
		sheeps.Reverse();
		foreach (var sheep in sheeps)
		{
			var sheepAI = sheep.GetComponent<SheepAI>();
			var state = sheepAI.GetState();
			if (state == stateToFind || state == stateToFind2)
			{
				this.ChangeSheepState(targetState, sheep);
				changed++;
				if (changed == 5)
				{
					break;
				}
			}
		}
		// A pass that converts exactly the last 5 sheep still schedules one more pass, which then
		// finds nothing and stops.
		if (changed == 5)
		{
			this.StartCoroutine(ChangeSheepToRunningToEndSheep());
		}
	}

	private void KillASheep() {
		if (_sheeps.Count == 0) {
			return;
		}
		var sheepNum = Random.Range(0, _sheeps.Count);
		// "explosion" is a non-real state, so each call removes one sheep from the list and
		// reports a kill.
		this.ChangeSheepState("explosion", _sheeps.Values[sheepNum]);
		AudioController.Play("SheepExplosion");
	}

	/// <summary>
	/// Spawns the power-up, parents it to the sheep and draws it on the sheep's sorting layer at
	/// the sheep's order + 1. The local offset is set on the power-up renderer's own transform,
	/// which may be a child of the power-up root.
	/// </summary>
	public void GivePowerUpToSheep(GameObject sheep, string powerUp, Vector3 position, Quaternion rotation) {
		GameObject powerUpPrefabToInstantiate;
		var localPosition = Vector3.zero;
		var actualSheepSpriteRenderer = this.GetSpriteRenderer(sheep);

		switch (powerUp) {
			case "electricity":
				powerUpPrefabToInstantiate = electricityPowerUpPrefab;
				localPosition = new Vector3(-0.08f, 0.131f, 0);
				break;
			case "healthUp":
				powerUpPrefabToInstantiate = healthUpPowerUpPrefab;
				// Places the health power-up at the top of the sheep's sprite: bounds extents are
				// half the size, so a sprite 0.99 units tall gives an offset of 0.495.
				localPosition = Vector3.up * actualSheepSpriteRenderer.bounds.extents.y;
				break;
			default:
				throw new System.Exception($"Undefined powerup: {powerUp}");
		}

		var instantiatedPowerUp = Instantiate(powerUpPrefabToInstantiate, position, rotation);
		var newSheepSpriteRenderer = this.GetSpriteRenderer(instantiatedPowerUp);

		instantiatedPowerUp.transform.SetParent(sheep.transform);
		newSheepSpriteRenderer.sortingLayerID = actualSheepSpriteRenderer.sortingLayerID;
		newSheepSpriteRenderer.sortingOrder = actualSheepSpriteRenderer.sortingOrder + 1;
		newSheepSpriteRenderer.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Plays a selection sound as well as storing the chosen elixir.
	/// </summary>
	public void SetActiveElixir(ElixirToggleController elixir) {
		_activeElixir = elixir;
		AudioController.Play("SelectElixir");
	}

	/// <summary>
	/// Returns false only when no elixir is usable. It returns true both when the elixir is applied
	/// and when the sheep is still inside its cooldown, so a throttled tap is not treated as a
	/// failure.
	/// </summary>
	public bool GiveElixirToSheep(GameObject sheep) {
		if (_activeElixir == null || !_activeElixir.IsElixirAvailable()) {
			_inGameGUIController.ShakeElixirs();
			return false;
		}
        this._sheepWithRecentElixir.ClearExpired(this.TimeBetweenTwoElixir);
        var sheepAI = sheep.GetComponent<SheepAI>();
        var sheepID = sheepAI.Properties.SheepID;
        // Doses are throttled by SheepID rather than by GameObject, since an elixir usually
        // replaces the sheep's object.
        if (this._sheepWithRecentElixir.Contains(sheepID)) {
            return true;
        }
		var newSheep = this.GiveElixirToSheepNoCheck(sheep, _activeElixir.elixirName);
		// A charge is spent unless ChangeSheepState returned the same sheep because it was already
		// in the target state. Jump, Electricity and HealthUp return null, which also differs from
		// the sheep, so they spend a charge too.
		if (newSheep != sheep) {
			_activeElixir.DecountElixir();
		}
	    // The ID is recorded even when nothing changed, so repeated taps within the cooldown are
	    // ignored.
	    _sheepWithRecentElixir.Add(sheepID);
		return true;
	}

    /// <summary>
    /// Returns the new sheep object, the same sheep when it was already in the target state, or
    /// null for elixirs that act in place (Jump, Electricity, HealthUp) and for names not matched
    /// here.
    /// </summary>
    public GameObject GiveElixirToSheepNoCheck(GameObject sheep, string elixirName) {
        var puff = true;
	    var makeExplosion = false;
	    string playSound = null;
	    GameObject newSheep = null;
        if (elixirName == "Stone") {
            newSheep = ChangeSheepState("stone", sheep, true);
        }
        else if (elixirName == "Bubble") {
            newSheep = ChangeSheepState("bubble", sheep, true);
        }
        else if (elixirName == "BigCandy") {
            newSheep = ChangeSheepState("bigcandy", sheep, true);
        }
        else if (elixirName == "Explosion") {
            newSheep = ChangeSheepState("explosion", sheep, true);
			makeExplosion = true;
			puff = false;
			playSound = "SheepExplosion";
        }
        else if (elixirName == "Throw") {
            newSheep = ChangeSheepState("throwing", sheep, true);
        }
        else if (elixirName == "Jump") {
            puff = false;
			// Smoke is placed half the sheep's height (0.495) below its centre, along the sheep's
			// own down axis, so it stays at the feet on slopes.
			var offset = GetSheepSize().y / 2;
			this.ShowEffect("smokefloor", sheep.transform.position + -offset*sheep.transform.up, 
                sheep.transform.rotation);
            var sheepRigidbody = sheep.GetComponent<Rigidbody2D>();
			var flippableCharacterComponent = sheep.GetComponent<FlippableCharacter>();
			var jumpForce = new Vector2(this.JumpSheepForce.x * flippableCharacterComponent.direction, this.JumpSheepForce.y);
			// Uses AddForce's default force mode, not an impulse; the force is rotated into the
			// sheep's frame.
			sheepRigidbody.AddForce(sheep.transform.rotation * jumpForce);
		    playSound = "SheepJump";
        }
        else if (elixirName == "Electricity") {
            this.GivePowerUpToSheep(sheep, "electricity", sheep.transform.position, sheep.transform.rotation);
        }
        else if (elixirName == "HealthUp") {
            this.GivePowerUpToSheep(sheep, "healthUp", sheep.transform.position, sheep.transform.rotation);
        } else if (elixirName == "AirFlowTop") {
            newSheep = ChangeSheepState("airflowtop", sheep, true);
        } else if (elixirName == "AirFlowHorizontal") {
            newSheep = ChangeSheepState("airflowhorizontal", sheep, true);
        } else if (elixirName == "Pou") {
            newSheep = ChangeSheepState("pou", sheep, true);
        } else if (elixirName == "Punching") {
            newSheep = ChangeSheepState("punching", sheep, true);
        }

        // The effects use the old sheep's position, which is still readable because Destroy only
        // takes effect at the end of the frame.
        if (newSheep != sheep) {
            if (puff) {
                this.ShowEffect("puff", sheep.transform.position);
            }
            else {
                // Explosion and Jump use the bright puff instead of the normal one, and the normal
                // puff plays the elixir smoke sound.
                this.ShowEffect("puffBright", sheep.transform.position);
            }
            if (playSound != null) {
                AudioController.Play(playSound);
            }
	        if (makeExplosion) {
		        // Shakes the main camera for 0.1 s with strength 1 and vibrato 100.
		        Camera.main.transform.DOShakePosition(0.1f, 1, 100);
	        }
        }

        return newSheep;
    }
}
