/*
 * Exercises contract signing and management through the office's UI components rather than through
 * the game state, using the nested Desk class on scenario 1. A test opens the contract paper or
 * the phone's contract inquiry, clicks checkboxes and buttons, then calls Desk.Talk to run frames
 * until the phone call plays out and the phone is put down. The outcome is then read from the
 * order's contracts, the shipments and the round's statistics after playing days. Desk builds
 * every component by reflection and fills the references the inspector would set, keeping the
 * office inactive until all of them are in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Contracts signed, viewed, adjusted, paused, resumed and stopped on the office's screens: the
/// card wheel, the contract paper, the play field's order banner, the phone's contract panel and
/// its calls. Scenario 1 of the shipped collection: North
/// Line Trucking (Port to North), North Desti Express (North to Desti), Direct Road Cargo (Port to
/// Desti, 180 a TEU in 2 days, insurance 20) and South Rail Link (Port to Desti via South, last mile
/// 30); the high priority order brings 4 TEU each Monday of weeks 1 to 3, expected on Thursday.
/// </summary>
public class ContractTests
{
    [Fact]
    public void ContractSignedOnThePaperCarriesTheOrdersShipments()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        ContractPaper paper = desk.OpenPaper(order, "Direct Road Cargo");
        int confirmed = 0;
        scene.simulation.Events.onContractConfirmed += contract => confirmed++;

        // The price has to be learned from a call before the paper can be signed; Talk lets that
        // call finish.
        paper.CallforCost();
        desk.Talk();
        // Pickup boxes are indexed by Weekday and delivery boxes by days underway, so Tuesday plus
        // index 2 shows Thursday. options[2] is the late-arrival insurance, which adds 20 to the
        // 180 a TEU.
        paper.pickupDays[(int)Weekday.Tuesday].OnPointerClick();
        paper.deliveryDays[2].OnPointerClick();
        paper.options[2].OnPointerClick();
        Assert.Equal(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)Weekday.Thursday), paper.deliveryField.contentField.text);
        Assert.Equal(Localization.GetValue(LocalizationUnit.COST_PER_TEU, 180 + 20), paper.costField.contentField.text);
        // Talk lets any call started by signing finish before the contract is read.
        paper.Sign();
        desk.Talk();

        ContractState signed = order.GetContracts().Single();
        Assert.Equal(1, confirmed);
        Assert.Equal((ContractStatus.Active, Weekday.Tuesday, 2), (signed.Status, signed.DepartureDay, signed.Schedule.daysUnderwayToShow));
        Assert.True(signed.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival));
        scene.PlayUntilRoundEnd(5 * 7);
        Assert.Equal(3, scene.stats.productStats[ProductType.HighPriority].shipmentsOnTime);
        // Three weekly shipments of 4 TEU at 200 each: 3 × 4 × 200 = 2400.
        Assert.Equal(3 * 4 * 200, scene.stats.productStats[ProductType.HighPriority].costs);
    }

    [Fact]
    public void ThePaperCallsNoProviderWithoutDaysOrAKnownPrice()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        ContractPaper paper = desk.OpenPaper(desk.Order(ProductType.HighPriority), "Direct Road Cargo");

        // With only a pickup day set, the paper refuses the contract as invalid before any call.
        paper.pickupDays[(int)Weekday.Monday].OnPointerClick();
        paper.Sign();
        Assert.Equal(Localization.GetText(LocalizationTag.CONTRACT_INVALID), paper.responseField.text);
        // With both days set but no price learned, it refuses for lack of a price; in neither case
        // does the phone open.
        paper.deliveryDays[2].OnPointerClick();
        paper.Sign();
        Assert.Equal(Localization.GetText(LocalizationTag.CONTRACT_NOPRICE), paper.responseField.text);
        Assert.False(desk.phone.isOpened);
    }

    [Fact]
    public void ProvidersRefuseContractsThatOverlapOrDisconnectTheRoute()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        // North Line Trucking already leaves Port on Mondays for this order.
        TestScene.Sign(order, desk.Provider("North Line Trucking"), Weekday.Monday);
        ContractPaper paper = desk.OpenPaper(order, "Direct Road Cargo");
        paper.CallforCost();
        desk.Talk();
        paper.pickupDays[(int)Weekday.Monday].OnPointerClick();
        paper.deliveryDays[2].OnPointerClick();

        // Both leave from Port: the paper says so and the provider, called all the same, refuses.
        paper.Sign();
        Assert.Equal(Localization.GetText(LocalizationTag.CONTRACT_OVERLAP), paper.responseField.text);
        desk.Talk();
        Assert.Equal(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_OVERLAP), desk.call.responseField.text);
        // The refused contract was not added to the order.
        Assert.Equal("North Line Trucking", order.GetContracts().Single().Provider.name);

        // The order's other contracts, by provider and last mile, against a new one.
        var cases = new (string[] active, string draft, bool lastMile, AcceptContractResult result)[]
        {
            (new[] { "North Line Trucking" }, "North Desti Express", false, AcceptContractResult.Accepted),
            (new[] { "North Line Trucking" }, "South Rail Link", false, AcceptContractResult.RouteOverlap),
            (new[] { "North Desti Express" }, "South Rail Link", false, AcceptContractResult.RouteDisconnect),
            (new[] { "North Desti Express" }, "South Rail Link", true, AcceptContractResult.RouteOverlap),
            (new[] { "North Desti Express" }, "North Desti Express", false, AcceptContractResult.RouteDisconnect),
            (new[] { "North Line Trucking", "North Desti Express" }, "North Desti Express", false, AcceptContractResult.RouteOverlap),
            (new[] { "Direct Road Cargo" }, "North Desti Express", false, AcceptContractResult.RouteOverlap),
        };
        // The cases use the medium priority order, so the high priority order's contract plays no
        // part. For example, North Line Trucking followed by North Desti Express joins up and is
        // accepted. South Rail Link after North Desti Express is a disconnect, but it becomes an
        // overlap once last mile is set.
        OrderState other = desk.Order(ProductType.MediumPriority);
        foreach (var (active, draft, lastMile, result) in cases)
        {
            // Stopping every contract first gives each case an empty route; stopped contracts
            // leave GetContracts, as the inquiry test shows.
            foreach (ContractState contract in other.GetContracts())
                contract.StopContract();
            foreach (string name in active)
                TestScene.Sign(other, desk.Provider(name), Weekday.Tuesday);
            // The draft is only checked against the order and is never signed.
            ContractState contractDraft = GameInput.CreateDraftContract(other, desk.Provider(draft));
            contractDraft.SetOptionChecked(ContractOption.IncludingLastMile, lastMile);
            Assert.Equal(result, other.AcceptsNewContract(contractDraft));
        }
        // A contract with last mile covers the whole route; its replacement does not overlap it.
        OrderState low = desk.Order(ProductType.LowPriority);
        // South Rail Link with last mile is the order's only contract.
        TestScene.Sign(low, desk.Provider("South Rail Link"), Weekday.Tuesday, ContractOption.IncludingLastMile);
        ContractState replaced = low.GetContracts().Single();
        // With last mile, this single contract fulfils the whole route.
        Assert.True(low.IsRouteFulfilled());
        // A draft made from the existing contract is accepted although it covers the same route,
        // while a new North Desti Express contract overlaps it.
        Assert.Equal(AcceptContractResult.Accepted, low.AcceptsNewContract(GameInput.CreateDraftContractFromExisting(replaced)));
        Assert.Equal(AcceptContractResult.RouteOverlap, low.AcceptsNewContract(GameInput.CreateDraftContract(low, desk.Provider("North Desti Express"))));
    }

    [Fact]
    public void CallsPauseResumeAndStopAContractAndWaitingShipmentsFollowIt()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        TestScene.Sign(order, desk.Provider("Direct Road Cargo"), Weekday.Tuesday);
        ContractState contract = order.GetContracts().Single();
        ContractInquiryUI inquiry = desk.phone.contractUI;

        // Pausing goes through a call placed from the phone's contract inquiry.
        desk.phone.OpenContractInquiry(contract);
        inquiry.CallToPause();
        // Two half-second frames run the phone's screen transition, after which the call screen
        // shows.
        Host.Frame(0.5f);
        Host.Frame(0.5f);
        Assert.Equal(PhoneUI.Screen.Call, desk.phone.currentScreen);
        desk.Talk();
        Assert.Equal(ContractStatus.Paused, contract.Status);
        // Week 1's shipment was due to leave on Tuesday; because the contract is paused, it stays
        // at Port with no next location.
        desk.PlayUntil(new Date(1, Weekday.Wednesday));
        Shipment first = desk.Shipments(order).Single();
        Assert.Equal((Location.Port, Location.None), (first.Location, first.NextLocation));

        desk.phone.OpenContractInquiry(contract);
        // While the contract is paused, the pause button offers to resume it, and pressing it
        // again resumes.
        Assert.Equal(Localization.GetText(LocalizationTag.PHONE_CALL_FOR_UNPAUSE).ToLower(), inquiry.callToPauseField.text);
        inquiry.CallToPause();
        desk.Talk();
        Assert.Equal(ContractStatus.Active, contract.Status);
        desk.PlayUntil(new Date(2, Weekday.Wednesday));
        // The week 1 shipment waited for the contract and left with week 2's.
        Assert.All(desk.Shipments(order), shipment => Assert.Equal((Location.Desti, contract), (shipment.NextLocation, shipment.Contract)));

        desk.phone.OpenContractInquiry(contract);
        // Cancelling stops the contract and removes it from the order.
        inquiry.CallToCancel();
        desk.Talk();
        Assert.Equal(ContractStatus.Stopped, contract.Status);
        Assert.Empty(order.GetContracts());
        desk.PlayUntil(new Date(3, Weekday.Wednesday));
        // Week 3's shipment has no contract and stays at Port; only weeks 1 and 2 arrived, 2 × 4 =
        // 8 TEU.
        Shipment last = desk.Shipments(order).Single(shipment => shipment.Week == 3);
        Assert.Equal((Location.Port, null), (last.Location, last.Contract));
        Assert.Equal(2 * 4, order.ArrivedTEU);
    }

    [Fact]
    public void AdjustingAContractReplacesItAndWaitingShipmentsLeaveOnTheNewDay()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        TestScene.Sign(order, desk.Provider("Direct Road Cargo"), Weekday.Tuesday);
        ContractState old = order.GetContracts().Single();
        desk.phone.OpenContractInquiry(old);

        // Adjusting opens the paper filled with the contract's current choices: a Tuesday pickup
        // and two days underway.
        desk.phone.contractUI.CallToAdjust();
        desk.Talk();
        ContractPaper paper = desk.signing.contract;
        Assert.True(paper.gameObject.activeSelf);
        Assert.True(paper.pickupDays[(int)Weekday.Tuesday].IsChecked() && paper.deliveryDays[2].IsChecked());
        // The price is called for again before the change is signed.
        paper.CallforCost();
        desk.Talk();
        // Clicking Wednesday moves the pickup radio group's choice away from Tuesday.
        paper.pickupDays[(int)Weekday.Wednesday].OnPointerClick();
        paper.Sign();
        desk.Talk();

        // Signing the adjustment stops the old contract and adds a new one in its place.
        ContractState adjusted = order.GetContracts().Single();
        Assert.NotSame(old, adjusted);
        Assert.Equal((ContractStatus.Stopped, ContractStatus.Active, Weekday.Wednesday), (old.Status, adjusted.Status, adjusted.DepartureDay));
        // On Tuesday of week 1 the shipment no longer leaves; on Wednesday it goes with the new
        // contract.
        desk.PlayUntil(new Date(1, Weekday.Tuesday));
        Assert.Equal(Location.None, desk.Shipments(order).Single().NextLocation);
        desk.PlayUntil(new Date(1, Weekday.Wednesday));
        Assert.Equal(adjusted, desk.Shipments(order).Single().Contract);

        // Resuming is refused like signing when the route is covered meanwhile.
        adjusted.PauseContract();
        // Together, North Line Trucking and North Desti Express now cover the route of the paused
        // contract.
        TestScene.Sign(order, desk.Provider("North Line Trucking"), Weekday.Monday);
        TestScene.Sign(order, desk.Provider("North Desti Express"), Weekday.Tuesday);
        desk.phone.OpenContractInquiry(adjusted);
        // CallToPause on a paused contract asks to resume it. The provider refuses with the
        // overlap response and the contract stays paused.
        desk.phone.contractUI.CallToPause();
        desk.Talk();
        Assert.Equal(ContractStatus.Paused, adjusted.Status);
        Assert.Equal(Localization.GetText(LocalizationTag.PHONE_CALL_CONTRACT_OVERLAP), desk.call.responseField.text);
    }

    [Fact]
    public void ASignedContractOpensOnThePaperWithItsChoicesLocked()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        // The contract is signed directly with insurance and a Wednesday pickup; the paper shows
        // two days underway.
        TestScene.Sign(order, desk.Provider("Direct Road Cargo"), Weekday.Wednesday, ContractOption.InsuranceAgainstLateArrival);

        // Wednesday plus 2 days gives the Friday delivery shown below.
        desk.signing.OpenContract(order.GetContracts().Single());
        ContractPaper paper = desk.signing.contract;
        Assert.True(paper.pickupDays[(int)Weekday.Wednesday].IsChecked() && paper.deliveryDays[2].IsChecked() && paper.options[2].IsChecked());
        Assert.Equal(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)Weekday.Friday), paper.deliveryField.contentField.text);
        // Every checkbox is locked and the sign button is hidden, so a signed contract cannot be
        // changed from the paper.
        Assert.All(paper.pickupDays.Concat(paper.deliveryDays).Concat(paper.options), checkbox => Assert.False(checkbox.interactable));
        Assert.False(paper.signButton.activeSelf);
    }

    [Fact]
    public void ADeliveryLaterInTheWeekOfAWindowOverTheWeekendShowsOnTime()
    {
        // The high priority order is available on Wednesdays and expected on the Monday after.
        using var scene = new TestScene(1, File.ReadAllText(Path.Combine("Data", "ScenarioCollection.json"))
            .Replace(@"""dayAvailable"": ""Monday""", @"""dayAvailable"": ""Wednesday""").Replace(@"""dayExpected"": ""Thursday""", @"""dayExpected"": ""Monday"""));
        // The replacements change every occurrence of these two texts in the collection.
        var desk = new Desk(scene.simulation);
        OrderState order = desk.Order(ProductType.HighPriority);
        // A Thursday pickup plus two days arrives on Saturday. Saturday comes later in the week
        // than the expected Monday, yet it falls before that Monday.
        TestScene.Sign(order, desk.Provider("Direct Road Cargo"), Weekday.Thursday);
        // The order is put on the play field so that its banner exists.
        desk.playField.AddOrder(order.Order);

        // Week 1's shipment leaves on Thursday and arrives on Saturday.
        desk.PlayUntil(new Date(2, Weekday.Monday));
        // The first child of the banner's week indicator is taken as week 1's bullet.
        WeekBulletScript week1 = desk.playField.orderFields.Single().orderBanner.weekIndicator.GetChild(0).GetComponent<WeekBulletScript>();
        Assert.True(week1.deliveredOnTime.activeSelf);
        Assert.False(week1.deliveredDelayed.activeSelf);
        // The order's late count agrees with the banner.
        Assert.Equal(0, order.LateTEU);
    }

    [Fact]
    public void AProviderAddedAfterALaterRoundStartGetsOneCard()
    {
        // South Rail Link comes on the Monday of week 1.
        using var scene = new TestScene(1, Regex.Replace(File.ReadAllText(Path.Combine("Data", "ScenarioCollection.json")),
            @"(""Green and steady"",\s*""weekActivate"": )0", "${1}1"));
        // The regex keeps the text up to weekActivate in group 1 and replaces the 0 after it.
        // ${1}1 means group 1 followed by a literal 1, since $11 would name group 11.
        var desk = new Desk(scene.simulation);
        CardWheel wheel = desk.signing.cardWheel;
        // The card box is opened before the round-start events are raised.
        desk.signing.OpenCardBox();
        // The desk is built after the scene's round start: the first stands in for it, the second
        // for a later round's.
        scene.simulation.Events.onRoundStarted();
        scene.simulation.Events.onRoundStarted();
        // Two round starts still give one card for each provider active from week 0, three in all,
        // with no duplicates.
        Assert.Equal(3, wheel.cards.Count);

        // On Monday of week 1, South Rail Link is added once, at the end of the wheel.
        desk.PlayUntil(new Date(1, Weekday.Monday));
        Assert.Equal(new[] { "North Line Trucking", "North Desti Express", "Direct Road Cargo", "South Rail Link" },
            wheel.cards.Select(card => card.provider.name));
    }

    [Fact]
    public void CallingForCostTeachesTheProvidersPricesUnlessHungUpBefore()
    {
        using var scene = new TestScene(1);
        var desk = new Desk(scene.simulation);
        ContractPaper paper = desk.OpenPaper(desk.Order(ProductType.HighPriority), "South Rail Link");
        ProviderState provider = desk.Provider("South Rail Link");
        int learned = 0;
        // Counts how often the provider's pricing-learned event fires.
        provider.onPricingLearned += state => learned++;
        paper.pickupDays[(int)Weekday.Tuesday].OnPointerClick();
        paper.deliveryDays[2].OnPointerClick();
        // Before any call, the call button shows and the cost is blank.
        Assert.True(paper.callForCostButton.gameObject.activeSelf);
        Assert.Equal("", paper.costField.contentField.text);

        paper.CallforCost();
        // Hanging up before the call ends teaches the provider's price to no one.
        desk.call.HangUp();
        desk.Talk();
        Assert.False(provider.IsPricingLearned);

        // A finished call teaches the price once: the event fires one time, the button hides and
        // the cost shows 110 a TEU.
        paper.CallforCost();
        desk.Talk();
        Assert.True(provider.IsPricingLearned);
        Assert.Equal(1, learned);
        Assert.False(paper.callForCostButton.gameObject.activeSelf);
        Assert.Equal(Localization.GetValue(LocalizationUnit.COST_PER_TEU, 110), paper.costField.contentField.text);
        // Learning is per provider: Direct Road Cargo still has no known price.
        Assert.False(desk.Provider("Direct Road Cargo").IsPricingLearned);
    }

    [Fact]
    public void ARadioCheckboxThatIsDestroyedLeavesItsGroup()
    {
        Host.Reset();
        Checkbox RadioCheckbox(bool isChecked)
        {
            GameObject box = new GameObject("Checkbox");
            // The object stays inactive while its references are set, so the checkbox first runs
            // its Unity callbacks on SetActive(true) with everything in place, taking its radio
            // group and checked state from the onLoad values.
            box.SetActive(false);
            Checkbox checkbox = box.AddComponent<Checkbox>();
            checkbox.iconObject = new GameObject("Icon").AddComponent<UnityEngine.UI.Image>();
            checkbox.iconObject.transform.SetParent(new GameObject("Frame").transform);
            checkbox.contentField = new GameObject("Content").AddComponent<UnityEngine.UI.Text>();
            checkbox.checkboxImage = new GameObject("Box").AddComponent<UnityEngine.UI.Image>();
            checkbox.thisCanvasGroup = box.AddComponent<CanvasGroup>();
            checkbox.onLoadRadioGroup = "weekday";
            checkbox.onLoadChecked = isChecked;
            box.SetActive(true);
            return checkbox;
        }
        Checkbox old = RadioCheckbox(true);
        // Object.Destroy takes effect at the end of a frame, which Host.Frame runs.
        UnityEngine.Object.Destroy(old.gameObject);
        Host.Frame(0f);

        // A new unchecked member of the same weekday group does not see the destroyed checked one.
        Checkbox recreated = RadioCheckbox(false);
        Assert.False(recreated.IsCheckedRadioGroup());
        Host.Reset();
    }

    /// <summary>
    /// The office's desk and phone as its Unity scene holds them: each reference the inspector
    /// fills is an object of its own below the one that refers to it, except the managers and
    /// singletons, which are shared, and prefabs, which are assets.
    /// </summary>
    sealed class Desk
    {
        public readonly PhoneUI phone;
        public readonly CallProviderUI call;
        public readonly SigningUI signing;
        public readonly PlayFieldUI playField;
        readonly GameSimulation simulation;
        /// <summary>
        /// The office stays inactive until every reference is filled, so no Awake or OnEnable runs
        /// against an unset field.
        /// </summary>
        readonly GameObject root = new GameObject("Office");
        /// <summary>
        /// Prefabs are built under this object, which is never activated, so they stay inert like
        /// assets.
        /// </summary>
        readonly GameObject assets = new GameObject("Prefabs");
        /// <summary>
        /// Built components that derive from InternalSingletonBaseMethodsBehaviour; Shared hands
        /// them out and the SingletonManager lists them.
        /// </summary>
        readonly List<Component> singletons = new List<Component>();

        public Desk(GameSimulation simulation)
        {
            this.simulation = simulation;
            root.SetActive(false);
            assets.SetActive(false);
            phone = Build<PhoneUI>(root.transform);
            call = phone.callUI;
            // The phone's screen transition switches the screen at its end, either way.
            EventsPopper screen = phone.gameObject.AddComponent<EventsPopper>();
            screen.transitionLabel = "screen";
            screen.fwEventEnd.AddListener(phone.SwitchScreen);
            screen.rvEventEnd.AddListener(phone.SwitchScreen);
            signing = Build<SigningUI>(root.transform);
            Build<WatchesUI>(root.transform);
            playField = Build<PlayFieldUI>(root.transform);
            OrderBanner banner = playField.orderBannerPrefab;
            // One null sprite for each ProductType value, so the banner can index its icons by
            // product.
            banner.productTypeIcons.AddRange(new Sprite[Enum.GetValues(typeof(ProductType)).Length]);
            // One track tracer and one tooltip for each weekday.
            for (int day = 0; day < 7; day++)
            {
                banner.bannerTrackTracers.Add(Build<BannerTrackTraceDay>(banner.transform));
                banner.bannerTrackTracerTooltips.Add(Build<LocalizedTooltipArea>(banner.transform));
            }
            Build<TutorialManager>(root.transform);
            Build<Localization>(root.transform);
            // The card wheel's only card prefab, built among the inert assets.
            signing.cardWheel.cardPrefabs.Add(Build<ContactCard>(assets.transform));
            // Seven day labels and five review stars as children of the laptop's containers.
            for (int i = 0; i < 7; i++)
                new GameObject("day").AddComponent<Text>().transform.SetParent(signing.laptop.deliveryDays);
            for (int i = 0; i < 5; i++)
                new GameObject("star").AddComponent<Image>().transform.SetParent(signing.laptop.reviewStars);
            IconManager icons = Build<IconManager>(root.transform);
            // Each public List<Sprite> on IconManager gets 32 null entries, so lookups by index
            // stay within range.
            foreach (FieldInfo field in typeof(IconManager).GetFields().Where(field => field.FieldType == typeof(List<Sprite>)))
                ((List<Sprite>)field.GetValue(icons)).AddRange(new Sprite[32]);
            signing.orderPaper.productTypeIcons.AddRange(new Sprite[Enum.GetValues(typeof(ProductType)).Length]);
            ContractPaper paper = signing.contract;
            // Pickup boxes are indexed by Weekday in radio group pickup and delivery boxes by days
            // underway in group delivery. The four options share no group, so each one toggles on
            // its own.
            paper.pickupDays = Checkboxes(paper, 7, "pickup");
            paper.deliveryDays = Checkboxes(paper, 6, "delivery");
            paper.options = Checkboxes(paper, 4, "");
            // The scene's SingletonManager lists its singletons, so that hidden screens are found.
            Build<SingletonManager>(root.transform).singletons.AddRange(singletons.Cast<InternalSingletonBaseMethodsBehaviour>());
            // Activating the root runs Awake and OnEnable on everything built so far.
            root.SetActive(true);
            // The clock's Start announces week 0.
            Host.Frame(0f);
        }

        /// <summary>
        /// Single throws unless the scenario has exactly one order of that product.
        /// </summary>
        public OrderState Order(ProductType product) =>
            simulation.State.GetOrderStates().Single(order => order.Order.productTypeEnum == product);

        /// <summary>
        /// The name is passed as the provider's ID.
        /// </summary>
        public ProviderState Provider(string name) => simulation.State.GetProviderByID(name);

        public IEnumerable<Shipment> Shipments(OrderState order) =>
            simulation.State.GetShipments().Where(shipment => shipment.OrderState == order);

        /// <summary>
        /// As SigningUI.PickCard does once a provider's card is picked for the order.
        /// </summary>
        public ContractPaper OpenPaper(OrderState order, string provider)
        {
            signing.contract.gameObject.SetActive(true);
            signing.contract.Setup(order.Order, Provider(provider).Provider);
            return signing.contract;
        }

        /// <summary>
        /// Frames until the call is over and the phone put down; the clock stays where it is.
        /// </summary>
        public void Talk()
        {
            // Each frame advances half a second. After 100 frames the assert fails instead of
            // waiting forever for a call that never ends.
            for (int frame = 0; frame < 100 && phone.isOpened; frame++)
                Host.Frame(0.5f);
            Assert.False(phone.isOpened);
        }

        public void PlayUntil(Date date)
        {
            // Starts days one at a time until the clock reaches the date; a date that is earlier
            // or equal plays nothing.
            while (simulation.Clock.Date.CompareTo(date) < 0)
                simulation.Clock.StartNextDay();
        }

        List<Checkbox> Checkboxes(Component paper, int count, string radioGroup) =>
            Enumerable.Range(0, count).Select(i =>
            {
                // Each box is built on the paper, so its own references are filled like those of
                // any other component.
                Checkbox checkbox = Build<Checkbox>(paper.transform);
                checkbox.onLoadRadioGroup = radioGroup;
                return checkbox;
            }).ToList();

        T Build<T>(Transform parent) where T : Component => (T)Build(typeof(T), parent);

        Component Build(Type type, Transform parent)
        {
            // The object is named after the type. The component is added through the generic
            // AddComponent made for the runtime type, and then its unset inspector fields are
            // filled, recursing for component references.
            var gameObject = new GameObject(type.Name);
            gameObject.transform.SetParent(parent);
            var component = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(gameObject, null);
            if (component is InternalSingletonBaseMethodsBehaviour)
                singletons.Add(component);
            // Walks up the class chain while the types have no namespace, so inherited fields are
            // filled too. The walk stops at the first base type with a namespace and does nothing
            // for a type that has one.
            for (Type declaring = type; declaring.Namespace == null; declaring = declaring.BaseType)
                foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields the inspector would serialize, public or marked SerializeField,
                    // and only those still null. Field initializers and value types, which are
                    // never null, are left alone.
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null)
                        continue;
                    if (field.FieldType == typeof(GameObject))
                    {
                        var child = new GameObject(field.Name);
                        // A field whose name ends in Prefab gets its object under the inert
                        // assets; other fields get theirs under this component's object.
                        child.transform.SetParent(field.Name.EndsWith("Prefab") ? assets.transform : gameObject.transform);
                        field.SetValue(component, child);
                    }
                    else if (field.Name.EndsWith("Prefab"))
                        field.SetValue(component, Build(field.FieldType, assets.transform));
                    else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
                        field.SetValue(component, Shared(field.FieldType) ?? Build(field.FieldType, gameObject.transform));
                    else if (field.FieldType.IsArray)
                        field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            return component;
        }

        /// <summary>
        /// Types with a namespace are never shared. Otherwise the first matching singleton built by
        /// this Desk wins, then the first matching MonoBehaviour returned by FindObjectsOfType.
        /// </summary>
        Component Shared(Type type) => type.Namespace != null ? null :
            singletons.FirstOrDefault(type.IsInstanceOfType) ?? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(type.IsInstanceOfType);
    }
}
