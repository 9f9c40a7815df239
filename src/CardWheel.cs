/*
 * Shows the current round's providers as a stacked wheel of contact cards, one card per provider,
 * and lets the player scroll through them and pick one for signing. When a round starts,
 * SpawnCards rebuilds the list from the pool and subscribes to provider additions, and each
 * addition appends one more card. Both paths end by selecting the last card and showing its
 * provider on the ProviderInfoLaptop. Each frame, Update eases every card toward a position and
 * scale read from curves around currentIndex, reads scroll-wheel and arrow input while popped, and
 * syncs the picking button. Pop and Unpop only record a timestamp and the popped flag, which
 * UpdatePositions turns into a vertical spread factor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class CardWheel : SingletonBehaviour<CardWheel>, IPoppable
{
    /// <summary>
    /// Index into cards of the selected card. The scroll methods keep it between 0 and cards.Count
    /// - 1, and SelectLastCard moves it to the end.
    /// </summary>
    public int currentIndex = 0;
    [Header("State")]
    public List<ContactCard> cards = new List<ContactCard>();
    /// <summary>
    /// Per-second easing rates used by UpdatePositions. The selected card uses the active rate, so
    /// with the defaults of 10 and 5 it closes its gap twice as fast as the others.
    /// </summary>
    public float animationSpeedInactive = 5f;
    public float animationSpeedActive = 10f;

    [Header("Settings")]
    public AnimationCurve yPositionCurve;
    public AnimationCurve xPositionCurve;
    public AnimationCurve scaleCurve;
    public float maxY;
    public float maxX;
    public AnimationCurve popCurve;
    public AnimationCurve unpopCurve;
    /// <summary>
    /// Seconds over which popCurve and unpopCurve are sampled from 0 to 1 after Pop or Unpop.
    /// </summary>
    public float popDuration;
    public float unpopDuration;

    [Header("State")]
    [ReadOnly]
    public float popTime;
    [ReadOnly]
    public float unpopTime;
    [ReadOnly]
    public bool popped = false;
    [ReadOnly]
    public bool viewingOnly = false;
    [Header("References")]
    public List<ContactCard> cardPrefabs;
    public GameState gameState;
    public Transform cardsContainer;
    public Text availabilityTitle;
    public Text availabilityValues;
    public GameObject pickingButton;
    public List<AudioClip> cardFlicks;

    protected override void OnInitialize()
    {
        // Cards are built only on round start, so the wheel stays empty until the first
        // onRoundStarted.
        SingletonBehaviour<GameEvents>.Get().onRoundStarted += OnRoundStarted;
        availabilityTitle.text = Localization.GetText(LocalizationTag.LABEL_LSP_DEPARTURE_DAYS).ToUpper();
    }

    protected override void OnEnabling()
    {

    }

    protected override void OnDestroying()
    {
        
    }

    /// <summary>
    /// Basically simply stops you from being able to click the "BACK" button when you can't finish signing
    /// </summary>
    public void SetViewingOnly(bool viewingOnly)
    {
        this.viewingOnly = viewingOnly;
        // UpdateVisibility reapplies this every frame, so the button state follows viewingOnly
        // even if something else toggles it.
        pickingButton.SetActive(!viewingOnly);
    }

    #region Spawning Methods
    void OnRoundStarted()
    {
        SpawnCards();
    }

    void SpawnCards()
    {
        // Hands the container's children back to Pool before rebuilding from the current provider
        // set.
        cards.Clear();
        Pool.putChildren(cardsContainer);

        HashSet<Provider> providers = gameState.GetProviders();
        int prefabIndex = 0;
        foreach (Provider provider in providers)
        {
            // prefabIndex counts up through cardPrefabs via GetLooped. OnProviderAdded continues
            // the same count by using cards.Count.
            ContactCard newCard = Pool.get<ContactCard>(cardsContainer, cardPrefabs.GetLooped(prefabIndex++));
            newCard.Setup(provider);
            cards.Add(newCard);
            // Each card starts at the container origin, and UpdatePositions eases it out to its
            // slot over the following frames.
            newCard.transform.localPosition = Vector3.zero;
        }
        SelectLastCard();

        // Unsubscribed first, so that a later round start does not handle each new provider twice.
        SingletonBehaviour<GameEvents>.Get().onProviderAdded -= OnProviderAdded;
        SingletonBehaviour<GameEvents>.Get().onProviderAdded += OnProviderAdded;
    }

    void OnProviderAdded(ProviderState newProvider)
    {
        // For example, after 3 cards the new card takes GetLooped(3), continuing the sequence
        // SpawnCards used.
        ContactCard newCard = Pool.get<ContactCard>(cardsContainer, cardPrefabs.GetLooped(cards.Count));
        newCard.Setup(newProvider.Provider);
        cards.Add(newCard);
        newCard.transform.localPosition = Vector3.zero;
        SelectLastCard();
    }

    void SelectLastCard()
    {
        // Expects at least one card, since it indexes cards[Count - 1]. The newest card becomes
        // the selected one.
        currentIndex = cards.Count - 1;

        foreach (ContactCard card in cards)
        {
            if (card == cards[currentIndex])
            {
                card.cardHider.SetActive(false);
                // Only the selected card's button is locked in view-only mode. The hidden cards
                // stay clickable.
                card.button.interactable = !viewingOnly;
            }
            else
            {
                card.cardHider.SetActive(true);
                card.button.interactable = true;
            }
        }
        SingletonBehaviour<ProviderInfoLaptop>.Get().ShowProvider(cards[currentIndex].provider);
    }
    #endregion

    private void OnEnable()
    {
        // Enabling marks the wheel popped without touching popTime, so popVal comes from popCurve
        // at the time elapsed since the last Pop.
        popped = true;
    }

    #region pops & unpops
    /// <summary>
    /// These IPoppable start and end callbacks map onto Pop and Unpop as written. Each of those
    /// only stamps Time.time and sets popped; UpdatePositions does the animation.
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
    #endregion

    void Update()
    {
        // Positions are eased before input is read, so a scroll in this frame moves the targets
        // starting next frame.
        UpdatePositions();
        UpdateInput();
        UpdateVisibility();
    }

    void UpdateVisibility()
    {
        pickingButton.SetActive(!viewingOnly);
    }

    void UpdatePositions()
    {
        float popVal;
        if (popped)
        {
            // popVal is the active curve sampled at elapsed time over duration. It scales only the
            // vertical spread: when it reaches 0, every target y is 0 while x keeps its spread.
            popVal = popCurve.Evaluate((Time.time - popTime) / popDuration).clamp();
        }
        else
        {
            popVal = unpopCurve.Evaluate((Time.time - unpopTime) / unpopDuration).clamp();
        }

        // step is the t distance between neighbouring cards. It is 1/24 for 12 cards or fewer and
        // 0.5 / Count beyond that, so every t stays strictly between 0 and 1.
        float step = 0.5f / Mathf.Max(12f, cards.Count);
        for (int cardCount = 0; cardCount < cards.Count; cardCount++)
        {
            ContactCard card = cards[cardCount];
            RectTransform cardTransform = card.GetComponent<RectTransform>();

            // The selected card sits at t = 0.5, later cards get smaller t and earlier ones
            // larger. With 5 cards and currentIndex 2, card 0 gets about 0.583 and card 4 about
            // 0.417.
            float t = 0.5f + step * (currentIndex - cardCount);
            float easePower = cardCount == currentIndex ? animationSpeedActive : animationSpeedInactive;

            // Curve outputs from 0 to 1 map to the range -maxY to maxY. For example, a curve value
            // of 0.75 with maxY 200 and popVal 1 gives 100.
            float yPos = (yPositionCurve.Evaluate(t) * 2 - 1) * maxY * popVal;
            float xPos = (xPositionCurve.Evaluate(t) * 2 - 1) * maxX;
            Vector2 position = cardTransform.anchoredPosition;
            // Each frame covers deltaTime * easePower of the remaining gap. For example, 0.02 s at
            // rate 10 moves 20% of the way, so targets are approached rather than jumped to.
            position.y += (yPos - position.y) * (CytarixManager.deltaTime * easePower).clamp();
            position.x += (xPos - position.x) * (CytarixManager.deltaTime * easePower).clamp();
            cardTransform.anchoredPosition = position;

            float scale = scaleCurve.Evaluate(t);
            float prevScale = cardTransform.localScale.x;
            prevScale += (scale - prevScale) * (CytarixManager.deltaTime * easePower).clamp();
            // Scale is uniform, and localScale.x is read back each frame as the easing's starting
            // value.
            cardTransform.localScale = Vector3.one * prevScale;
        }
    }

    /// <summary>
    /// Used by pickup button
    /// </summary>
    public void PickCurrentCard()
    {
        PickCard(cards[currentIndex]);
    }

    public void PickCard(ContactCard card)
    {
        if(cards.Contains(card))
        {
            // The flick sound plays for any card in the list, even when the pick then returns
            // without effect.
            SFXManager.PlayRandom(cardFlicks);

            int targetIndex = cards.IndexOf(card);

            if (targetIndex == currentIndex)
            {
                if (viewingOnly)
                {
                    return;
                }
                else if (SingletonBehaviour<TutorialManager>.Get().IsTutorialStep(TutorialStep.Step09_ContractBanner) && targetIndex > 0)
                {
                    SingletonBehaviour<PopupUI>.Get().ShowMessage(LocalizationTag.TUTORIAL_8SIGN_WRONG);
                    return;
                }
                else
                {
                    SingletonBehaviour<SigningUI>.Get().PickCard(card.provider);
                    return;
                }
            }
            else
            {
                // A card other than the selected one is reached one step at a time. Each passed
                // card gets its hider and button reset, and the provider info updates at every
                // step. The loops end because targetIndex is a valid list index.
                while (currentIndex < targetIndex)
                {
                    ScrollDown();
                }
                while (currentIndex > targetIndex)
                {
                    ScrollUp();
                }
            }
        }
    }

    #region scrolling
    public void ScrollUp()
    {
        if (currentIndex == 0)
        {
            return;
        }

        // The card being left is hidden and made clickable again before currentIndex moves.
        cards[currentIndex].cardHider.SetActive(true);
        cards[currentIndex].button.interactable = true;
        currentIndex--;
        // SetAsLastSibling makes the newly selected card render above its siblings in the UI
        // container.
        cards[currentIndex].transform.SetAsLastSibling();
        cards[currentIndex].cardHider.SetActive(false);
        cards[currentIndex].button.interactable = !viewingOnly;
        UpdateCardInfo();
    }

    public void ScrollDown()
    {
        if (currentIndex + 1 >= cards.Count)
        {
            return;
        }

        cards[currentIndex].cardHider.SetActive(true);
        cards[currentIndex].button.interactable = true;
        currentIndex++;
        cards[currentIndex].transform.SetAsLastSibling();
        cards[currentIndex].cardHider.SetActive(false);
        cards[currentIndex].button.interactable = !viewingOnly;
        UpdateCardInfo();
    }

    void UpdateCardInfo()
    {
        SingletonBehaviour<ProviderInfoLaptop>.Get().ShowProvider(cards[currentIndex].provider);
    }

    void UpdateInput()
    {
        // Input is ignored while the wheel is unpopped.
        if (!popped)
        {
            return;
        }

        // Wheel forward and the Up or Left arrow move toward index 0, while wheel back and Down or
        // Right move toward the end. Each keypress, or each frame with wheel movement, scrolls one
        // card.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollUp();
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollDown();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollDown();
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollUp();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollDown();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SFXManager.PlayRandom(cardFlicks);
            ScrollUp();
        }
    }
    #endregion
}
