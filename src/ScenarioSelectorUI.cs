/*
 * Drives the start screen: once, at start, it fills a fanned stack of scenario cards, then plays a
 * timed intro and shows either the scenario cards or the licence cards, depending on licence
 * access. currentDisplay records which panel is showing, and the guards in the pop, unpop, scroll
 * and pick methods read it, so calling any of them for the wrong panel does nothing. Scrolling
 * only changes currentIndex and which card is shown. UpdatePositions then eases every card each
 * frame toward a spot on the curves, scaled by the pop progress. Picking the current card runs a
 * fade-out sequence and hands the scenario ID to StartEndUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScenarioSelectorUI : SingletonBehaviour<ScenarioSelectorUI>, IPoppable
{

  // if player just clicked, is he sure he wants to bypass the normal flow?
  public static bool flowBypassActivated = true;

  #region Fields

  #region Enums

  /// <summary>
  /// Tells which panel owns the screen. Pop and unpop calls check it so that repeating them has no
  /// effect.
  /// </summary>
  public enum Display
  {
    None,
    ScenarioCards,
    LicenceCards
  }

  #endregion

  #region Hidden

  #region State

  [Header("State")]
  public List<ScenarioCard> cards = new List<ScenarioCard>();

  /// <summary>
  /// Index of the front card: its hider is off and its button is not interactable. Every other card
  /// has the opposite state.
  /// </summary>
  [ReadOnly] public int currentIndex;
  /// <summary>
  /// Time.time stamps of the last Pop or Unpop. UpdatePositions measures animation progress from
  /// them.
  /// </summary>
  [ReadOnly] public float popTime;
  [ReadOnly] public float unpopTime;
  [ReadOnly] public bool popped;
  [ReadOnly] public bool started;
  [ReadOnly] public Display currentDisplay;
  /// <summary>
  /// Per-frame easing rates. The front card uses the active rate, the others the inactive one.
  /// </summary>
  public float animationSpeedInactive = 5f;
  public float animationSpeedActive = 10f;
  #endregion

  #region Settings

  [Header("Settings")]


  public AnimationCurve yPositionCurve;
  /// <summary>
  /// Sampled at each card's normalized slot; the result is remapped from 0..1 to -1..1 before
  /// multiplying by maxX or maxY.
  /// </summary>
  public AnimationCurve xPositionCurve;
  public AnimationCurve scaleCurve;
  public float maxY;
  public float maxX;
  public AnimationCurve popCurve;
  public AnimationCurve unpopCurve;
  /// <summary>
  /// Divides elapsed time, so the pop curve is sampled over 0..1 during popDuration seconds.
  /// </summary>
  public float popDuration;
  public float unpopDuration;

  #endregion

  #region References

  [Header("References")]
  public CanvasGroup canvasGroup;
  public Transform masterShipperLogo;
  public Transform scenarioCardsContainer;
  public Transform pickScenarioButton;
  public Transform settings;
  public Transform backgroundGlow;
  public Transform couldNotLoad;
  public ScenarioCard scenarioCardPrefab;
  public LicenceCards licenceCards;

  #endregion
  #endregion
  #endregion

  #region Methods

  #region Inherited

  protected override void OnDestroying() { }

  protected override void OnEnabling() { }

  protected override void OnInitialize()
  {
    gameObject.SetActive(true);
    canvasGroup.blocksRaycasts = true;
    canvasGroup.interactable = true;
    Transition.PopEnd(this);
    Transition.PopStart(masterShipperLogo);
    Transition.Deactivate(couldNotLoad);
  }

  #endregion

  /// <summary>
  /// Cards are spawned before the intro starts so the container has content when it pops.
  /// </summary>
  void Start()
  {
    SpawnCards();
    StopAllCoroutines();
    StartCoroutine(startSequence());
  }

  /// <summary>
  /// If scenario data or the tutorial is not loaded, this hides the cards and the pick button and
  /// leaves cards empty. PopScenarioCards then shows couldNotLoad instead.
  /// </summary>
  void SpawnCards()
  {
    var scenarios = ScenarioImporter.scenarios;
    if (scenarios == null || scenarios.Count == 0 || !ScenarioImporter.AreScenariosLoaded || !ScenarioImporter.IsTutorialLoaded)
    {
      Transition.Deactivate(scenarioCardsContainer);
      Transition.Deactivate(pickScenarioButton);
      return;
    }
    
    cards.Clear();
    foreach (var scenario in scenarios)
    {
      var card = Pool.get(scenarioCardsContainer, scenarioCardPrefab);
      card.Setup(scenario);
      cards.Add(card);
    }

    // Starts with the last card in front; the loop below sets each hider and button to match.
    currentIndex = cards.Count - 1;

    foreach (var card in cards)
    {
      if (card == cards[currentIndex])
      {
        card.cardHider.SetActive(false);
        card.button.interactable = false;
      }
      else
      {
        card.cardHider.SetActive(true);
        card.button.interactable = true;
      }
    }

    PickCard(cards[ScenarioImporter.scenarioID.clamp(0, cards.Count - 1)], true);
  }

  /// <summary>
  /// The PopStart calls put the elements in their hidden starting state. Only some are then popped
  /// here; the rest appear when a panel is chosen at the end.
  /// </summary>
  IEnumerator startSequence()
  {
    Transition.PopStart(backgroundGlow);
    Transition.PopStart(masterShipperLogo);
    Transition.PopStart(pickScenarioButton);
    Transition.PopStart(settings);

    Transition.PopStart(scenarioCardsContainer);

    MusicPlayer.Get().Stop();

    if (CreditsUI.Get().ShouldShowBootupLogos())
    {
      yield return CreditsUI.Get().ShowBootupLogos();
      yield return new WaitForSeconds(1f);
    }

    yield return new WaitForSeconds(1f);

    Transition.Pop(backgroundGlow);
    Transition.Pop(masterShipperLogo);

    MusicPlayer.Get().Play();

    yield return new WaitForSeconds(1f);

    Transition.Pop(settings);

    // Set only after the intro. Until then PopScenarioCards returns early, so a delayed Invoke of
    // it during the intro has no effect.
    started = true;

    if(LicenceCards.Get().IsAccessGranted())
    {
      PopScenarioCards();
    }
    else
    {
      PopLicenceCards();
    }
  }

  /// <summary>
  /// Stops at once if the licence is invalid. Otherwise it turns off raycasts and interaction so a
  /// second pick cannot start while the fade-out runs, then loads after two 0.5 s waits.
  /// </summary>
  IEnumerator loadScenarioSequence()
  {
    if(!LicenceManager.IsAccessGranted())
    {
      Debug.Log("Can't load scenario " + cards[currentIndex].scenario.scenarioID + ", because licence is invalid.");
      LicenceManager.ShowAccessDeniedMessage();
      yield break;
    }

    canvasGroup.blocksRaycasts = false;
    canvasGroup.interactable = false;

    Transition.Unpop(settings);
    UnpopScenarioCards();

    yield return new WaitForSeconds(0.5f);

    Transition.Unpop(backgroundGlow);
    Transition.Unpop(masterShipperLogo);

    yield return new WaitForSeconds(0.5f);
    
    StartEndUI.Get().LoadScenario(cards[currentIndex].scenario.scenarioID);
  }

  /// <summary>
  /// Both unpops are called, but only the one matching currentDisplay acts.
  /// </summary>
  public void ExitGame()
  {
    Transition.Unpop(masterShipperLogo);
    UnpopScenarioCards();
    UnpopLicenceCards();
    StartEndUI.Get().ExitGame();
  }

  void UnpopScenarioCards()
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }

    Transition.Unpop(pickScenarioButton);
    Transition.Unpop(scenarioCardsContainer);
    Transition.Deactivate(couldNotLoad);

    // Also starts the card unpop animation, which UpdatePositions uses to pull the cards back.
    Unpop();
    currentDisplay = Display.None;
  }

  void PopScenarioCards()
  {
    if (!started)
    {
      return;
    }

    if (currentDisplay == Display.ScenarioCards)
    {
      return;
    }

    currentDisplay = Display.ScenarioCards;
    Debug.Log("SCENARIO CARDS!");
    if (cards.Count > 0)
    {
      Pop();
      Transition.Pop(scenarioCardsContainer);
      Transition.Pop(pickScenarioButton);
      Debug.Log("POPOP!");
      // The jump to the first card happens only when StartEndUI.wasLoading is false.
      if (!StartEndUI.wasLoading)
      {
        PickCard(cards[0], true);
      }
    }
    else
    {
      Transition.Activate(couldNotLoad);
    }
  }

  void UnpopLicenceCards()
  {
    if (currentDisplay != Display.LicenceCards)
    {
      return;
    }

    LicenceCards.Get().Close();
    currentDisplay = Display.None;
  }

  void PopLicenceCards()
  {
    if (currentDisplay == Display.LicenceCards)
    {
      return;
    }

    LicenceCards.Get().Open();
    currentDisplay = Display.LicenceCards;
  }

  /// <summary>
  /// CancelInvoke drops any pending panel switch, so rapid toggling leaves only the last request.
  /// The 1 s delay lets the scenario cards unpop first. Invoke looks the method up by its name
  /// string, so renaming PopLicenceCards breaks this call.
  /// </summary>
  public void ShowLicenceCards()
  {
    CancelInvoke();

    UnpopScenarioCards();

    Invoke("PopLicenceCards", 1f);
  }

  public void CloseLicenceCards()
  {
    CancelInvoke();

    UnpopLicenceCards();

    Invoke("PopScenarioCards", 1f);
  }

  void Update()
  {
    UpdatePositions();
    UpdateInput();
  }

  void OnEnable()
  {
    popped = true;
  }

  /// <summary>
  /// Transition callbacks: PopEnd and UnpopStart set popped to true, while PopStart and UnpopEnd
  /// set it to false.
  /// </summary>
  public void PopEnd()
  {
    Pop();
  }

  public void PopStart()
  {
    Unpop();
  }

  public void UnpopStart()
  {
    Pop();
  }

  public void UnpopEnd()
  {
    Unpop();
  }

  public void Pop()
  {
    popTime = Time.time;
    popped = true;
  }

  public void Unpop()
  {
    unpopTime = Time.time;
    popped = false;
  }

  /// <summary>
  /// popAmount scales every target offset toward zero, so the cards collapse to the center while
  /// unpopped.
  /// </summary>
  void UpdatePositions()
  {
    float popAmount;
    
    if (popped)
    {
      popAmount = popCurve.Evaluate((Time.time - popTime) / popDuration).clamp();
    }
    else
    {
      popAmount = unpopCurve.Evaluate((Time.time - unpopTime) / unpopDuration).clamp();
    }

    // Spacing between slots. With 4 cards, deltaI = 0.125: the front card at index 3 gets slot
    // 0.5, and card 0 gets 0.5 + 0.125 × 3 = 0.875. With no cards the division gives infinity, but
    // the loop does not run.
    var deltaI = 1f / cards.Count / 2f;

    for (int i = 0; i < cards.Count; i++)
    {
      var rect = cards[i].GetComponent<RectTransform>();

      var normalizedI = 0.5f + deltaI * (currentIndex - i);

      var animationSpeed = (i == currentIndex) ? animationSpeedActive : animationSpeedInactive;

      var newY = (yPositionCurve.Evaluate(normalizedI) * 2f - 1f) * maxY * popAmount;
      var newX = (xPositionCurve.Evaluate(normalizedI) * 2f - 1f) * maxX * popAmount;

      var pos = rect.anchoredPosition;
      // Exponential easing: at speed 10 and deltaTime 0.016, each frame closes 16% of the
      // remaining gap.
      pos.y += (newY - pos.y) * (CytarixManager.deltaTime * animationSpeed).clamp();
      pos.x += (newX - pos.x) * (CytarixManager.deltaTime * animationSpeed).clamp();
      rect.anchoredPosition = pos;

      var newScale = scaleCurve.Evaluate(normalizedI);
      var scale = rect.localScale.x;

      scale += (newScale - scale) * (CytarixManager.deltaTime * animationSpeed).clamp();

      rect.localScale = Vector3.one * scale;
    }
  }

  /// <summary>
  /// StopAllCoroutines makes sure only one load sequence runs at a time.
  /// </summary>
  public void PickCurrentCard()
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }
    
    if (cards.Count == 0)
    {
      return;
    }
    
    StopAllCoroutines();
    StartCoroutine(loadScenarioSequence());
  }

  void ConfirmBypassFlow(System.Action onAccept)
  {
    ScenarioSelectorUI.flowBypassActivated = true;
    onAccept();
  }

  /// <summary>
  /// Moves one step at a time through ScrollDown or ScrollUp with force, so each step updates
  /// hiders, buttons and draw order. Going from index 1 to 3 takes two ScrollDown calls.
  /// </summary>
  public void PickCard(ScenarioCard card, bool force = false, bool ignoreMessage = false)
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }
    
    if (cards.Contains(card))
    {
      var newIndex = cards.IndexOf(card);

      if (newIndex == currentIndex)
      {
        return;
      }
      else if (ignoreMessage)
      {
        return;
      }
      else if (force || ScenarioSelectorUI.flowBypassActivated)
      {
        while (currentIndex < newIndex)
        {
          ScrollDown(true);
        }

        while (currentIndex > newIndex)
        {
          ScrollUp(true);
        }
      }
      else
      {
        ConfirmBypassFlow(() => PickCard(card));
      }
    }
  }

  public void ScrollUp(bool force = false, bool ignoreMessage = false)
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }
    
    if (!force && !ScenarioSelectorUI.flowBypassActivated)
    {
      if (ignoreMessage)
      {
        return;
      }
      
      ConfirmBypassFlow(() => ScrollUp());
      return;
    }
    
    if (currentIndex == 0)
    {
      return;
    }

    // Hides the old front card before the index moves, so exactly one card stays uncovered.
    cards[currentIndex].cardHider.SetActive(true);
    cards[currentIndex].button.interactable = true;

    currentIndex--;

    // Draws the new front card above its siblings in the container.
    cards[currentIndex].transform.SetAsLastSibling();

    cards[currentIndex].cardHider.SetActive(false);
    cards[currentIndex].button.interactable = false;
  }

  public void ScrollDown(bool force = false, bool ignoreMessage = false)
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }
    
    if (!force && !ScenarioSelectorUI.flowBypassActivated)
    {
      if (ignoreMessage)
      {
        return;
      }
      
      ConfirmBypassFlow(() => ScrollDown());
      return;
    }
    
    // Stops at the last card; ScrollUp stops the same way at index 0.
    if (currentIndex + 1 >= cards.Count)
    {
      return;
    }

    cards[currentIndex].cardHider.SetActive(true);
    cards[currentIndex].button.interactable = true;

    currentIndex++;

    cards[currentIndex].transform.SetAsLastSibling();

    cards[currentIndex].cardHider.SetActive(false);
    cards[currentIndex].button.interactable = false;
  }

  /// <summary>
  /// Passes ignoreMessage as true, so wheel and key input never opens the confirm branch. The
  /// up-wheel, down arrow and left arrow lower currentIndex; the down-wheel, up arrow and right
  /// arrow raise it.
  /// </summary>
  void UpdateInput()
  {
    if (currentDisplay != Display.ScenarioCards)
    {
      return;
    }
    
    if (Input.GetAxis("Mouse ScrollWheel") > 0)
    {
      ScrollUp(false, true);
    }

    if (Input.GetAxis("Mouse ScrollWheel") < 0)
    {
      ScrollDown(false, true);
    }

    if (Input.GetKeyDown(KeyCode.DownArrow))
    {
      ScrollUp(false, true);
    }

    if (Input.GetKeyDown(KeyCode.UpArrow))
    {
      ScrollDown(false, true);
    }

    if (Input.GetKeyDown(KeyCode.RightArrow))
    {
      ScrollDown(false, true);
    }

    if (Input.GetKeyDown(KeyCode.LeftArrow))
    {
      ScrollUp(false, true);
    }
  }

  #endregion
}
