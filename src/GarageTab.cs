/*
 * Runs a garage screen with two vertical columns of buttons, one for car kinds and one for driver
 * kinds, built from the Garage data. The player scrolls or taps to highlight a kind, picks a
 * variation, and then buys or equips it. Start builds both columns by cloning template objects and
 * then destroys the templates; Show matches the columns to the player's current car and driver and
 * places the camera. OnScrollingButton sets the highlighted element and `_cameraTarget`, which the
 * ScrollingCameraCR task eases the camera toward, and RefreshUI redraws every label from the
 * highlighted and selected elements. `_mode` picks the current column, and SwitchModeCR sets it to
 * None during its slide so that input handlers do nothing until the switch ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GarageTab : UITab {

	/// <summary>
	/// Template cloned once per non-coming-soon element in CreateScrollingElements; Start destroys
	/// it and sets it to null, so the columns can only be built during Start.
	/// </summary>
	public Button buttonToClone;
	public SpriteMesh preview;
	public SpriteMeshGlyphExt nameText;
	public Button mainButton;
	public SpriteMeshGlyphExt mainButtonText;
	public Button payByMobileButton;
	public GameObject costIapRoot;
	public SpriteMeshGlyphExt iapText;
	public GameObject costNutsRoot;
	public SpriteMeshGlyphExt costText;
	public SpriteMeshAtlasExt nutIcon;
	public Button carModeButton;
	public Button driverModeButton;
	public AnimationClip modeButtonAnimation;
	public Button videoButton;
	public Camera scrollingCamera;
	public Transform scrollingCarButtonsRoot;
	public Transform scrollingDriverButtonsRoot;
	public Transform scrollingTickSelectedRoot;
	public SpriteMeshAtlasExt scrollingTickSelectedIcon;
	public Transform scrollingTickOwnedRoot;
	public Transform scrollingAlertRoot;
	public Transform scrollingClockRoot;
	/// <summary>
	/// Raised after every IAP purchase attempt in OnMainButton, with the bool set to the purchase
	/// result, whether it succeeded or failed.
	/// </summary>
	public static Action<ConfigData_Garage_Item, bool> onIAP = default(Action<ConfigData_Garage_Item, bool>);	 // items & paid or not
	public static Action<string> onViewedVideo = default(Action<string>);		// itemId only
	/// <summary>
	/// Raised at the end of SwitchModeCR once the car column has slid in and `_mode` has changed.
	/// </summary>
	public static Action onSwitchedToCarMode = default(Action);
	public static Action onSwitchedToDriverMode = default(Action);

	public TouchBox carTouchBox;
	
	public SpriteMeshGlyphExt buyText;
	public SpriteMeshGlyphExt timeText;
	public SpriteMeshGlyphExt selectedText;
	public SpriteMeshAtlasExt selectedIcon;
	public SpriteMeshGlyphExt comingSoonText;

	public SpriteMeshAtlasExt rewardBack;
	public GameObject multiplierRoot;
	public SpriteMeshGlyphExt multiplierText;
	public GameObject spannersRoot;
	public SpriteMeshGlyphExt[] spannersText;
	public GameObject nutsRoot;
	public SpriteMeshGlyphExt[] nutsText;

	/// <summary>
	/// Vertical spacing between consecutive visible elements, and also the camera snap unit and the
	/// distance over which buttons shrink; the fourth visible element (index 3) sits at y = 768.
	/// </summary>
	const float YStep = 256f;

	public SpriteMeshAtlasExt stigTested;

	public Button comingSoonButton;


	/// <summary>
	/// Unowned promo elements removed from their column and parked offscreen;
	/// OnGarageSetDriverOwned moves a matching driver element back into the driver column once it
	/// becomes owned.
	/// </summary>
	public List<GarageScrollingElement> allHiddenScrollingElements;

	/// <summary>
	/// Set by OnScrollingButton and consumed on the next frame by ScrollingCameraCR, which then
	/// clears it to null.
	/// </summary>
	GarageScrollingElement _cameraTarget;

	/// <summary>
	/// Mode.None only during SwitchModeCR; while it is None, `_currentScrollingList` returns null,
	/// and the handlers check for None and return early.
	/// </summary>
	Mode _mode = Mode.Car;
	public GarageScrollingList carScrollingList;
	public GarageScrollingList driverScrollingList;
	GarageScrollingList _currentScrollingList { get { return GetScrollingList(_mode); } }


	enum Mode
	{
		None,
		Car,
		Driver,
	}

	/// <summary>
	/// Returns null for Mode.None, which is why callers test `_mode` before they use the current
	/// list.
	/// </summary>
	GarageScrollingList GetScrollingList(Mode mode)
	{
		switch (mode)
		{
			case Mode.Car: return carScrollingList;
			case Mode.Driver: return driverScrollingList;
		}
		return null;
	}

	VariationSelector _variationSelector;

	protected override void Awake()
	{
		base.Awake();
		// Looked up in Awake so that Start can subscribe to its button event.
		_variationSelector = GetComponentInChildren<VariationSelector>();
	}

	protected override void Start()
	{
		base.Start();

		// The task is only created here; Show starts it with RunOrResume, and SwitchModeCR kills
		// it and replaces it.
		_scrollingCameraTask = Task.Create(ScrollingCameraCR());

		// keep track of hidden scrolling elements (space for each driver)
		allHiddenScrollingElements = new List<GarageScrollingElement>(4);

		// create the scrolling lists based on types
		carScrollingList = CreateScrollingList(GarageItemType.Car, scrollingCarButtonsRoot);
		// Both columns must be built before the end of Start, because CreateScrollingElements
		// clones the template objects that Start then destroys.
		driverScrollingList = CreateScrollingList(GarageItemType.Driver, scrollingDriverButtonsRoot);

		// mode buttons
		carModeButton.onTouchEnded += (a, b) => OnModeButton();
		driverModeButton.onTouchEnded += (a, b) => OnModeButton();
		// Adds an event at the last frame of the mode-button clip that calls "Trigger";
		// RequireReceiver makes Unity log an error when no receiver exists. Each Start adds one
		// more such event to the shared clip.
		AnimationEvent modeButtonEvent = new AnimationEvent {
			functionName = "Trigger",
			intParameter = 0,
			time = modeButtonAnimation.length,
			messageOptions = SendMessageOptions.RequireReceiver,
		};
		modeButtonAnimation.AddEvent(modeButtonEvent);

		// misc
		videoButton.onTouchEnded += OnVideoButton;
		// Tapping the car preview opens the same info popup as the video button.
		carTouchBox.onTouchEnded += (a, b) => OnVideoButton(null, null);
		mainButton.onTouchEnded += (a, b) => OnMainButton();
		payByMobileButton.gameObject.SetActive(false);
		// While the player drags, the current column's elements are disabled; the drag-end handler
		// below enables them again after snapping.
		cameraScroller.onTouchMoving += () => {
			if (_mode != Mode.None)
				_currentScrollingList.SetElementsDisabled(true);
		};
		cameraScroller.onTouchFinished += () => {
			if (_mode == Mode.None)
				return;

			GarageScrollingList list = _currentScrollingList;

			// snap the camera
			float camY = scrollingCamera.transform.localPosition.y;
			// Rounds the camera Y to the nearest multiple of YStep: with camY = 400, (400 + 128) =
			// 528 and 528 / 256 = 2, so the camera snaps to element 2; with camY = 380 it snaps to
			// element 1. The clamp then keeps the index within 0..count-1.
			int index = (int)(camY + (YStep / 2f)) / (int)YStep;
			int count = list.elements.Count;
			index = Mathf.Min(Mathf.Max(index, 0), count - 1);
			GarageScrollingElement newelem = list.elements[index];
			// Passes false so that a snap does not start an asset unload; highlighting the element
			// also sets `_cameraTarget`, so the camera eases onto the exact slot.
			OnScrollingButton(newelem, false);
			_currentScrollingList.SetElementsDisabled(false);
		};

		// Subscribed for the lifetime of the tab and removed in OnDestroy, so that a driver bought
		// elsewhere can reappear in the driver column.
		Garage.onSetDriverOwned += OnGarageSetDriverOwned;

		// handle variations
		_variationSelector.onButton += OnVariationSelectorButton;

		// The templates and the overlay roots were only needed for cloning; after this, both
		// columns are fixed except for elements that OnGarageSetDriverOwned adds back.
		Destroy(buttonToClone.gameObject);
		Destroy(comingSoonButton.gameObject);
		buttonToClone = null;
		comingSoonButton = null;
		Destroy(scrollingAlertRoot.gameObject);
		Destroy(scrollingTickOwnedRoot.gameObject);
		scrollingAlertRoot = null;
		scrollingTickOwnedRoot = null;
		Destroy(scrollingClockRoot.gameObject);
		scrollingClockRoot = null;
	}

	void OnDestroy()
	{
		Garage.onSetDriverOwned -= OnGarageSetDriverOwned;
	}

	void Update()
	{
		// Both columns are rescaled every frame, including the one parked offscreen, so each is
		// already scaled when it slides in.
		UpdateScrollingElementsScale(GetScrollingList(Mode.Car).elements);
		UpdateScrollingElementsScale(GetScrollingList(Mode.Driver).elements);

		// after a while of no touching, the mode buttons play a hand-stroking animation to communicate to player that they can be touched
		if (MyInput.instance.timeSinceLastTouch > 5f)
		{
			// Only the active mode button animates; AnimLoopMessage stops the animation again once
			// the player touches the screen.
			if (driverModeButton.gameObject.activeInHierarchy && !driverModeButton.animation.isPlaying)
				driverModeButton.animation.Play();

			if (carModeButton.gameObject.activeInHierarchy && !carModeButton.animation.isPlaying)
				carModeButton.animation.Play();
		}
	}

	public override void Show()
	{
		base.Show();

		// The player's equipped car and driver ids drive the selection in both columns.
		var activeCarId = PlayerCarHelper.GetSelectedCar();
		var activeDriverId = PlayerCarHelper.GetSelectedDriver();

		// preview cars
		GarageScrollingList scrlCars = GetScrollingList(Mode.Car);
		scrlCars.selected = GetSelectedForMode(Mode.Car);
		scrlCars.highlighted = scrlCars.selected;
		// Previews the exact equipped variation rather than the kind's stored current variation.
		// GetSelectedForMode returns null when the equipped kind has no element in this column.
		scrlCars.selected.previewedItem = Garage.instance.GetItem(scrlCars.selected.carKind, activeCarId);

		// preview drivers
		GarageScrollingList scrlDrivers = GetScrollingList(Mode.Driver);
		scrlDrivers.selected = GetSelectedForMode(Mode.Driver);
		scrlDrivers.highlighted = scrlDrivers.selected;
		scrlDrivers.selected.previewedItem = Garage.instance.GetItem(scrlDrivers.selected.driverKind, activeDriverId);

		// Puts the equipped car and driver meshes back, replacing anything previewed on an earlier
		// visit.
		PlayerCarHelper.SwapCar(activeCarId);
		PlayerCarHelper.SwapDriver(activeDriverId);

		// The current column sits at x = 0 and the other is parked at x = -5000, the same offsets
		// that SwitchModeCR animates between.
		if (_mode == Mode.Car)
		{
			scrlCars.transform.SetLocalPositionX(0);
			scrlDrivers.transform.SetLocalPositionX(-5000);
		}
		else if (_mode == Mode.Driver)
		{
			scrlCars.transform.SetLocalPositionX(-5000);
			scrlDrivers.transform.SetLocalPositionX(0);
		}

		// make sure any elements highlighted on the previous visit this lifetime aren't still disabled
		scrlCars.SetElementsDisabled(false);
		scrlDrivers.SetElementsDisabled(false);

		// configure camera scroller
		cameraScroller.min = 0f;
		// One YStep per gap between elements: with 5 elements, the camera can scroll from 0 to 4 ×
		// 256 = 1024.
		cameraScroller.max = (_currentScrollingList.elements.Count - 1) * YStep;

		// configure camera position without transition
		scrollingCamera.transform.SetLocalPositionY(_currentScrollingList.highlighted.cameraY);
		_scrollingCameraTask.RunOrResume();

		// automatically update hover and selected sprites etc
		RefreshUI();

		StartCoroutine(HintbarCR());

		// Stopping by name first means that reopening the tab leaves only one copy of the
		// once-a-second timer running.
		StopCoroutine("UpdateTimeCR");
		StartCoroutine("UpdateTimeCR");
	}

	public override void Back()
	{
		// Leaving the tab only frees assets; it leaves the selection and the previews as they are.
		UnloadUnusedAssets();
	}


	#region Level pieces
	void UnloadUnusedAssets()
	{
		// Runs on Toolbox's surrogate coroutine host rather than on this component.
		Toolbox.Coroutines.surrogate.StartCoroutine(Toolbox.Coroutines.UnloadUnusedAssets());
	}


	GarageScrollingList CreateScrollingList(GarageItemType type, Transform parentButtonsUnder)
	{
		// The list component goes on the buttons root, so the column's transform is the one that
		// SwitchModeCR and Show slide along X.
		var list = parentButtonsUnder.AddComponent<GarageScrollingList>();
		list.type = type;
		list.elements = CreateScrollingElements(type, parentButtonsUnder);
		return list;
	}


	/// <summary>
	/// Filters in stages. Kinds whose previewed item is hide-if-not-owned, or expired, and not
	/// owned are destroyed outright. Elements already flagged hidden are dropped before they get a
	/// button. Unowned promo items get a button but are flagged hidden, parked and recorded. Only
	/// visible elements advance yPos, so the kept elements sit at 0, 256, 512 and so on.
	/// </summary>
	List<GarageScrollingElement> CreateScrollingElements(GarageItemType type, Transform parentButtonsUnder)
	{
		float yPos = 0f;
		float yStep = YStep;
		List<GarageScrollingElement> elements = null;

		if (type == GarageItemType.Car)
		{
			// create the scrolling car buttons column
			List<CarKind> carKinds = Garage.instance.GetCarKinds();
			elements = new List<GarageScrollingElement>(carKinds.Count);
			foreach (var kind in carKinds)
			{
				var ge = new GameObject().AddComponent<GarageScrollingElement>();
				// The GameObject name carries the element's index among the kept elements, the
				// kind's name and the kind's numeric value.
				ge.name = string.Format("{0} CarKind.{1} ({2})", elements.Count, kind, (int)kind);
				ge.type = GarageItemType.Car;
				ge.carKind = kind;
				ge.items = Garage.instance.GetItems(kind);
				PlayerCarId variation = Garage.instance.GetCurrentVariation(kind);
				// Previews each kind's stored current variation, so the ownership and expiry
				// checks below test that variation only.
				ge.previewedItem = Garage.instance.GetItem(kind, variation);
				
				// some cars should be hidden when not owned
				if (ge.previewedItem.hideIfNotOwned && !ge.previewedItemIsOwned)
				{ Destroy(ge.gameObject); continue; }

				// and some cars are shown on a limited-time only basis
				if (ge.previewedItem.hasExpirationDate && ge.previewedItem.hasExpired && !ge.previewedItemIsOwned)
				{ Destroy(ge.gameObject); continue; }


				elements.Add(ge);
			}
		}
		else if (type == GarageItemType.Driver)
		{
			// create the scrolling driver buttons column
			List<DriverKind> driverKinds = Garage.instance.GetDriverKinds();
			elements = new List<GarageScrollingElement>(driverKinds.Count);
			foreach (var kind in driverKinds)
			{
				var ge = new GameObject().AddComponent<GarageScrollingElement>();
				ge.name = string.Format("{0} DriverKind.{1} ({2})", elements.Count, kind, (int)kind);
				ge.type = GarageItemType.Driver;
				ge.driverKind = kind;
				ge.items = Garage.instance.GetItems(kind);
				PlayerCarDriverId variation = Garage.instance.GetCurrentVariation(kind);
				ge.previewedItem = Garage.instance.GetItem(kind, variation);

				// some helmets should be hidden when not owned
				if (ge.previewedItem.hideIfNotOwned && !ge.previewedItemIsOwned)
				{ Destroy(ge.gameObject); continue; }

				// and some helmets are shown on a limited-time only basis
				if (ge.previewedItem.hasExpirationDate && ge.previewedItem.hasExpired && !ge.previewedItemIsOwned)
				{ Destroy(ge.gameObject); continue; }

				elements.Add(ge);
			}
		}

		// just to make sure no one else is accessing 'elements', we remove hidden elements after instantiating them
		elements.RemoveAll(e => e.hidden);

		// now instantiate visible buttons
		int count = elements.Count;
		for (int i = 0; i < count; i++)
		{
			GarageScrollingElement ge = elements[i];

			// create button
			Button button = null;
			if (ge.previewedItem.comingSoon)
			{
				// Coming-soon items use their own template, get no item sprite, and skip the promo
				// check.
				button = comingSoonButton.Clone<Button>();
			}
			else
			{
				string id = ge.previewedItem.id;
				button = buttonToClone.Clone<Button>();
				button.name = "Button";
				UIHelper.SetElement(button.upSprite, id);

				// An unowned promo item gets a full button but is flagged hidden, so the parking
				// step below moves it offscreen.
				if (!ge.previewedItemIsOwned && ge.previewedItem.promo) {
					ge.hidden = true;
				}
			}

			// create tick owned
			ge.tickOwned = scrollingTickOwnedRoot.Clone(button.transform).gameObject;
			ge.tickOwned.SetActive(false);

			// create clock
			ge.clock = scrollingClockRoot.Clone(button.transform).gameObject;
			ge.clock.SetActive(false);

			// create alert
			ge.alert = new GarageScrollingElement.Alert();
			ge.alert.root = scrollingAlertRoot.Clone(button.transform);
			ge.alert.icon = ge.alert.root.GetComponentInChildren<SpriteMeshAtlasExt>();
			ge.alert.icon.visible = false;

			// position it correctly
			ge.transform.parent = parentButtonsUnder;
			ge.transform.localPosition = new Vector3(0f, yPos, 0f);

			// that's the scroll x coordinate explained; now parent the button to it
			button.transform.parent = ge.transform;
			button.transform.localPosition = Vector3.zero;
			// The lambda captures this iteration's `ge`, so each button highlights its own
			// element.
			button.onTouchEnded += (a, b) => OnScrollingButton(ge);

			// also record the position on the scroller
			ge.cameraY = yPos;

			// keep track of the button
			ge.button = button;

			// put hidden elements offscreen, and keep track of them
			if (ge.hidden)
			{
				// Parked elements do not advance yPos, so the visible elements stay evenly spaced
				// with no gaps.
				ge.transform.localPosition = new Vector3(-1000f, -2000f, 0f);
				allHiddenScrollingElements.Add(ge);
			}
			else
			{
				// increment
				yPos += yStep;
			}
		}

		// last chance to cull hidden items before we fully return them to the scrolling list
		elements.RemoveAll(e => e.hidden);

		return elements;
	}


	[Common.Support.Tweak]
	void RefreshUI()
	{
		var selected = _currentScrollingList.selected;
		var highlighted = _currentScrollingList.highlighted;

		var selectedIsHighlighted = false;
		var hoveredItem = highlighted.previewedItem;
		bool hoveredItemIsOwned = highlighted.previewedItemIsOwned;
		bool hoveredItemIsIAPOnly = hoveredItem.isIAPOnly;
		bool hoveredItemComingSoon = hoveredItem.comingSoon;

		// dump variations
		bool infoPopupPossible = InfoPopup.instance.CanShow(highlighted.previewedItem.id);

		if (highlighted.type == GarageItemType.Car)
		{
			List<PlayerCarId> variations = Garage.instance.GetVariations(highlighted.carKind);
			_variationSelector.SetVariations(variations);
			// True only when the highlighted item's id equals the stored current variation of the
			// selected kind, which means the highlighted item is the one already equipped.
			selectedIsHighlighted = highlighted.previewedItem.carId == Garage.instance.GetCurrentVariation(selected.carKind);

			// scan the damn things
			for (int k = 0; k < variations.Count; ++k)
			{
				PlayerCarId id = variations[k];
				// Each variation slot gets three flags: equipped, owned but not equipped, and
				// owned.
				bool renderSelected = id == Garage.instance.GetCurrentVariation(selected.carKind);
				bool isOwned = Garage.instance.IsCarOwned(id);
				_variationSelector.SetVariationSelected(k, renderSelected);
				_variationSelector.SetVariationOwnedButNotSelected(k, !renderSelected && isOwned);
				_variationSelector.SetVariationOwned(k, isOwned);
			}
		}
		else if (highlighted.type == GarageItemType.Driver)
		{
			List<PlayerCarDriverId> variations = Garage.instance.GetVariations(highlighted.driverKind);
			_variationSelector.SetVariations(variations);
			selectedIsHighlighted = highlighted.previewedItem.driverId == Garage.instance.GetCurrentVariation(selected.driverKind);

			// scan the damn things
			for (int k = 0; k < variations.Count; ++k)
			{
				PlayerCarDriverId id = variations[k];
				bool renderSelected = id == Garage.instance.GetCurrentVariation(selected.driverKind);
				bool isOwned = Garage.instance.IsDriverOwned(id);
				_variationSelector.SetVariationSelected(k, renderSelected);
				_variationSelector.SetVariationOwnedButNotSelected(k, !renderSelected && isOwned);
				_variationSelector.SetVariationOwned(k, isOwned);
			}
		}

		_variationSelector.gameObject.SetActive(!hoveredItemComingSoon);
		stigTested.gameObject.SetActive(highlighted.previewedItem.stigTested);
		// The index is found by reference in the element's items list; FindIndex gives -1 when the
		// previewed item is not in that list.
		_variationSelector.selectedButton = highlighted.items.FindIndex(item => object.ReferenceEquals(item, hoveredItem));


		// rewards
		if (hoveredItemComingSoon || hoveredItemIsOwned || !hoveredItem.multiplier)
		{
			multiplierRoot.SetActive(false);
		}
		else if (hoveredItem.multiplier)
		{
			multiplierRoot.SetActive(true);
			multiplierText.SetText(Text.Get("includes_score_multiplier"));
		}

		if (hoveredItemComingSoon || hoveredItemIsOwned || hoveredItem.freeSpanners == 0)
		{
			spannersRoot.SetActive(false);
		}
		else if (hoveredItem.freeSpanners > 0)
		{
			spannersRoot.SetActive(true);
			spannersText[0].SetText(Text.Get("includes"));
			spannersText[1].SetText("x{0}", hoveredItem.freeSpanners);
		}

		if (hoveredItemComingSoon || hoveredItemIsOwned || hoveredItem.freeNuts == 0)
		{
			nutsRoot.SetActive(false);
		}
		else if (hoveredItem.freeNuts > 0)
		{
			nutsRoot.SetActive(true);
			nutsText[0].SetText(Text.Get("includes"));
			nutsText[1].SetText("x{0}", hoveredItem.freeNuts);
		}

		// The shared backing shows only if at least one of the three reward panels is active.
		rewardBack.gameObject.SetActive(multiplierRoot.activeSelf || spannersRoot.activeSelf || nutsRoot.activeSelf);

		// comingSoonText
		if (hoveredItemComingSoon)
			nameText.SetText(Text.Get("coming_soon"));
		else
			nameText.SetText(Text.Get(hoveredItem.title));
		
		nameText.ApplyChanges();		// required because SetText was just called (meshes could change)
		
		// parent selected tick to selected button; later movement of user scrolling will make sure they're in the same world-space
		// this parenting should happen now in case scrolling doesn't happen
		scrollingTickSelectedRoot.parent = selected.button.transform;
		scrollingTickSelectedRoot.localPosition = Vector3.zero;
		scrollingTickSelectedRoot.localScale = Vector3.one;
		scrollingTickSelectedIcon.visible = true;

		// show which buttons have been purchased (remove from previous elements and turn on for current)
		List<GarageScrollingElement> elements = _currentScrollingList.elements;
		int count = elements.Count;
		for (int i = 0; i < count; i++)
		{
			GarageScrollingElement e = elements[i];
			bool anyEIsOwned = e.anyItemIsOwned;
			bool tickOwnedVisible = e != selected && anyEIsOwned;	// simplify test; tickOwned is never shown on selected item
			e.tickOwned.SetActive(tickOwnedVisible);

			// fade buttons that cannot be selected
			SpriteMeshAtlasExt spr = e.button.upSprite;
			// Kinds with no owned item are drawn at half alpha. The same value is set as the base
			// alpha on both the screen fade and this tab's fade.
			float alpha = (anyEIsOwned ? 1f : 0.5f);
			spr.SetAlpha(alpha);
			UI.instance.meScreen.fade.SetBaseAlpha(spr.spriteMesh, alpha);
			fade.SetBaseAlpha(spr.spriteMesh, alpha);

			// clock (time left)
			bool clockVisible = !e.previewedItemIsOwned && e.previewedItem.hasExpirationDate && !e.previewedItem.hasExpired;
			e.clock.SetActive(clockVisible);
		}
			
		// action buttons
		comingSoonText.visible = false;
		selectedText.visible = selectedIsHighlighted;
		selectedIcon.visible = selectedIsHighlighted;
		// Hidden when the highlighted item is already equipped, or is coming soon; the label
		// checks below only run while the button is active.
		mainButton.gameObject.SetActive(!selectedIsHighlighted && !hoveredItemComingSoon);	// unless already selected
		if (mainButton.gameObject.activeInHierarchy)
		{
			// show appropriate button
			bool buyTextIsShown = !hoveredItemIsOwned;
			if (buyTextIsShown)
			{
				mainButtonText.visible = false;
				buyText.visible = true;

				// IAP prices come from the store; when the product list is unavailable or lacks
				// this product, the price reads "na" and the buy label is hidden.
				if (hoveredItemIsIAPOnly)
				{
					costIapRoot.SetActive(true);
					costNutsRoot.SetActive(false);

					IAP.Product product = null;
					if (ShopIAP.instance.productsAvailable)
					{
						product = ShopIAP.instance.FindProduct(hoveredItem.product);
					}
					if (product != null)
					{
						iapText.SetText(product.formattedPrice);
					}
					else
					{
						iapText.SetText(Text.Get("na"));
						buyText.visible = false;
					}
				}
				else
				{
					costIapRoot.SetActive(false);
					costNutsRoot.SetActive(true);
					costText.SetText(hoveredItem.nuts);
				}

				// show time left?
				if (hoveredItem.hasExpirationDate)
				{
					// Sets the text at once; UpdateTimeCR then refreshes it every second.
					UpdateTime();
					timeText.visible = true;
				}
				else
				{
					timeText.visible = false;
				}
			}
			else
			{
				mainButtonText.visible = true;
				buyText.visible = false;
				costIapRoot.SetActive(false);
				costNutsRoot.SetActive(false);
				timeText.visible = false;
			}
		}

		// Each mode shows the button that switches to the other mode.
		carModeButton.gameObject.SetActive(_mode == Mode.Driver);
		driverModeButton.gameObject.SetActive(_mode == Mode.Car);		// backwards

		// The video button appears only if InfoPopup has content for the highlighted item.
		videoButton.gameObject.SetActive(infoPopupPossible && !hoveredItemComingSoon);
	}


	IEnumerator UpdateTimeCR()
	{
		var wait = new WaitForSeconds(1f);
		while (true)
		{
			UpdateTime();
			yield return wait;
		}
	}

	/// <summary>
	/// Writes timeText only while the main button is active and the highlighted item is unowned and
	/// has an expiry date. It counts against local time from DateTime.Now.
	/// </summary>
	void UpdateTime()
	{
		if (mainButton.gameObject.activeInHierarchy && _currentScrollingList != null)
		{
			var highlighted = _currentScrollingList.highlighted;
			if (highlighted != null)
			{
				var previewedItem = highlighted.previewedItem;
				bool isOwned = highlighted.previewedItemIsOwned;
				if (previewedItem.hasExpirationDate && !isOwned)
				{
					if (previewedItem.hasExpired)
					{
						timeText.SetText(Text.Get("last_chance"));
					}
					else
					{
						var timeRemaining = previewedItem.expirationDate - DateTime.Now;
						string timeStr;
						// With 2 or more days left it shows a day count; otherwise it shows
						// hh:mm:ss.
						if (timeRemaining.Days >= 2)
						{
							timeStr = Text.Get("x_days", timeRemaining.Days);
						}
						else
						{
							// Adds a full day to Hours so that under two days shows the total
							// hours: 1 day, 3 h, 5 m and 9 s displays "27:05:09".
							int hh = timeRemaining.Hours + (timeRemaining.Days == 1 ? 24 : 0);
							int mm = timeRemaining.Minutes;
							int ss = timeRemaining.Seconds;
							timeStr = string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
						}
						timeText.SetText(Text.Get("time_left", timeStr));
					}
				}
			}
		}
	}



	/// <summary>
	/// Shrinks buttons by their distance from the camera: 0 gives scale 1, YStep or more gives 0.7,
	/// and 128 gives 0.85.
	/// </summary>
	void UpdateScrollingElementsScale(List<GarageScrollingElement> elements)
	{
		float camY = scrollingCamera.transform.localPosition.y;
		int count = elements.Count;
		for (int i = 0; i < count; i++)
		{
			GarageScrollingElement e = elements[i];
			float dist = Mathf.Abs(camY - e.localPositionY);
			float distNorm = Mathf.Clamp01(dist / YStep);
			float scale = Mathf.Lerp(1f, 0.7f, distNorm);
			e.button.transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	/// <summary>
	/// Finds the element whose kind matches the equipped car or driver; it returns null if that
	/// kind was filtered out of the column.
	/// </summary>
	GarageScrollingElement GetSelectedForMode(Mode mode)
	{
		GarageScrollingElement ge = null;
		if (mode == Mode.Car)
		{
			var playerCarId = PlayerCarHelper.GetSelectedCar();
			CarKind carKind = Garage.instance.GetKind(playerCarId);
			ge = GetScrollingList(Mode.Car).elements.FindFirstOrDefault(e => (e.carKind == carKind));
		}
		else if (mode == Mode.Driver)
		{
			var playerDriverId = PlayerCarHelper.GetSelectedDriver();
			DriverKind driverKind = Garage.instance.GetKind(playerDriverId);
			ge = GetScrollingList(Mode.Driver).elements.FindFirstOrDefault(e => (e.driverKind == driverKind));
		}
		return ge;
	}

	#endregion


	#region Event handlers

	/// <summary>
	/// Changes only the preview, not the equipped item: index selects from the highlighted
	/// element's items, and the mesh is swapped only if PlayerMeshPool already has it.
	/// </summary>
	void OnVariationSelectorButton(int index)
	{
		var scrlElement = _currentScrollingList.highlighted;
		var item = scrlElement.items[index];
		scrlElement.previewedItem = item;

		if (scrlElement.type == GarageItemType.Car)
		{
			PlayerCarId playerCarId = scrlElement.previewedItem.carId;
			if (PlayerMeshPool.instance.MeshExists(playerCarId))
			{
				PlayerCarHelper.SwapCar(playerCarId);
			}
		}
		else if (scrlElement.type == GarageItemType.Driver)
		{
			PlayerCarDriverId playerDriverId = scrlElement.previewedItem.driverId;
			if (PlayerMeshPool.instance.MeshExists(playerDriverId))
			{
				PlayerCarHelper.SwapDriver(playerDriverId);
			}
		}

		RefreshUI();
		UnloadUnusedAssets();
	}


	/// <summary>
	/// Does nothing unless the car column is current and contains the kind; the camera eases there
	/// without an asset unload.
	/// </summary>
	void GoToCar(CarKind kind)
	{
		GarageScrollingList scrl = _currentScrollingList;
		if (scrl.type == GarageItemType.Car)
		{
			GarageScrollingElement ge = scrl.elements.FindFirstOrDefault(e => (e.carKind == kind));
			if (ge != null)
			{
				OnScrollingButton(ge, false);
			}
		}
	}

	/// <summary>
	/// Same as GoToCar, for the driver column.
	/// </summary>
	void GoToDriver(DriverKind kind)
	{
		GarageScrollingList scrl = _currentScrollingList;
		if (scrl.type == GarageItemType.Driver)
		{
			GarageScrollingElement ge = scrl.elements.FindFirstOrDefault(e => (e.driverKind == kind));
			if (ge != null)
			{
				OnScrollingButton(ge, false);
			}
		}
	}



	/// <summary>
	/// Makes `e` the highlighted element and queues the camera move. For a regular item,
	/// previewedItem is reset to the kind's stored current variation, so browsing other variations
	/// of a kind is discarded when the player scrolls away from it.
	/// </summary>
	void OnScrollingButton(GarageScrollingElement e, bool unloadUnusedAssets = true)
	{
		if (_mode == Mode.None)
			return;

		_currentScrollingList.highlighted = e;

		// cameraScroller can instantly tell camera to go there without transition
		// moving selector and such, however, should be done asynchronously
		_cameraTarget = _currentScrollingList.highlighted;

		// preview next/previous available item
		if (e.previewedItem.type == GarageItemType.Car)
		{
			PlayerCarId id = PlayerCarId.Unknown;
			if (e.previewedItem.comingSoon)
			{
				// try to display just the coming soon spinner
				id = PlayerCarId.ComingSoon;
			}
			else
			{
				// try to display currently active variation
				CarKind kindSelected = e.carKind;
				id = Garage.instance.GetCurrentVariation(kindSelected);
				e.previewedItem = Garage.instance.GetItem(kindSelected, id);
			}

			// The mesh is swapped only if the pool already has it; otherwise the previous mesh
			// stays on screen.
			if (PlayerMeshPool.instance.MeshExists(id))
			{
				PlayerCarHelper.SwapCar(id);
			}
		}
		else if (e.previewedItem.type == GarageItemType.Driver)
		{
			PlayerCarDriverId id = PlayerCarDriverId.Unknown;
			if (e.previewedItem.comingSoon)
			{
				// try to display just the coming soon spinner
				id = PlayerCarDriverId.ComingSoon;
			}
			else
			{
				// try to display currently active variation
				DriverKind kindSelected = e.driverKind;
				id = Garage.instance.GetCurrentVariation(kindSelected);
				e.previewedItem = Garage.instance.GetItem(kindSelected, id);
			}

			if (PlayerMeshPool.instance.MeshExists(id))
			{
				PlayerCarHelper.SwapDriver(id);
			}
		}
		
		RefreshUI();

		// unload assets that are no longer needed
		if (unloadUnusedAssets) {
			UnloadUnusedAssets();
		}
	}

	void SwitchToCarMode() {
		if (_mode == Mode.Driver) {
			SwitchMode();
		}
	}

	void SwitchToDriverMode() {
		if (_mode == Mode.Car) {
			SwitchMode();
		}
	}

	/// <summary>
	/// Ignored while `_mode` is None, which stops a second switch from starting during the slide;
	/// it always hides an active hint bar.
	/// </summary>
	void SwitchMode()
	{
		if (_mode != Mode.None)
			StartCoroutine("SwitchModeCR");

		if (HintBar.instance.isActive)
			HintBar.instance.Hide();
	}

	void OnModeButton()
	{
		SwitchMode();
	}

	void OnVideoButton(Button button, MyTouch touch)
	{
		if (_mode == Mode.None)
			return;

		string id = _currentScrollingList.highlighted.previewedItem.id;
		if (InfoPopup.instance.CanShow(id))
			InfoPopup.instance.Show(id);
	}

	/// <summary>
	/// If the highlighted item is owned, it becomes selected and is equipped. Otherwise it is paid
	/// for with nuts or through IAP, and on success giveToPlayer runs before acquire.
	/// </summary>
	void OnMainButton()
	{
		if (_mode == Mode.None)
			return;

		var highlighted = _currentScrollingList.highlighted;

		// this is the equipping part
		Action acquire = delegate
		{
			var scrlElement = _currentScrollingList.selected;
			var previewedItem = scrlElement.previewedItem;
			if (_mode == Mode.Car)
			{
				PlayerCarId playerCarId = previewedItem.carId;
				var carKind = scrlElement.carKind;
				Garage.instance.SetCurrentVariation(carKind, playerCarId);
				Garage.instance.SelectCar(playerCarId);
				UIHelper.SetElement(scrlElement.button.upSprite, playerCarId.ToString());
			}
			else if (_mode == Mode.Driver)
			{
				PlayerCarDriverId playerDriverId = previewedItem.driverId;
				var driverKind = scrlElement.driverKind;
				Garage.instance.SetCurrentVariation(driverKind, playerDriverId);
				Garage.instance.SelectDriver(playerDriverId);
				UIHelper.SetElement(scrlElement.button.upSprite, playerDriverId.ToString());
			}

			// Persists the new equipment before the UI is redrawn.
			PersistentData.instance.Save(true);
			RefreshUI();
		};

		if (highlighted.previewedItemIsOwned)
		{
			_currentScrollingList.selected = highlighted;
			acquire.Invoke();
		}
		else
		{
			var item = highlighted.previewedItem;
			// Marks the item owned, makes it the selection and grants its rewards. Because of
			// else-if, an item with both free spanners and free nuts grants only the spanners.
			Action giveToPlayer = delegate {
				if (_mode == Mode.Car)
				{
					Garage.instance.SetCarOwned(item.carId);
				}
				else if (_mode == Mode.Driver)
				{
					Garage.instance.SetDriverOwned(item.driverId);
				}
				_currentScrollingList.selected = highlighted;

				if (item.multiplier)
				{
					Multiplier.instance.Increment();
				}

				if (item.freeSpanners > 0)
				{
					var spanners = item.freeSpanners;
					Currency.instance.IncreaseBy(CurrencyType.Spanners, spanners);
					NotificationHelper.Spanners(spanners);
				}
				else if (item.freeNuts > 0) {
					Currency.instance.IncreaseBy(CurrencyType.Nuts, item.freeNuts);
				}
			};

			// buying part; first determine cost...
			if (item.isIAPOnly)
			{
				// purchase this item
				if (ShopIAP.instance.productsAvailable)
				{
					Action<bool> callback = (bool result) => {
						if (result) {
							giveToPlayer();
							acquire();
							ReportPurchaseToAnalytics(item);
						}
						
						// notify tutorial or hint stuff later; it may not care if we called acquire though...
						if (onIAP != null) {
							onIAP(item, result);
						}
					};
			
					string productId = item.product;
					IAP.Product product = ShopIAP.instance.FindProduct(productId);
					if (product != null) {
						IAPHelper.PurchaseAndShowPopup(product, callback);
					}
				}
			}
			else
			{
				// Short of nuts, the player is offered a popup, and the item is granted only if
				// the callback reports success.
				if (Currency.instance.nuts < item.nuts)
				{
					IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Nuts, item.nuts, result => {
						if (result) {
							giveToPlayer();
							acquire();
							ReportPurchaseToAnalytics(item);
						}
					});
				}
				else
				{
					// Ownership and rewards are granted, the cost in nuts is deducted, and then
					// the item is equipped.
					giveToPlayer();
					Currency.instance.DecreaseBy(CurrencyType.Nuts, item.nuts);
					acquire();
					ReportPurchaseToAnalytics(item);
				}
			}
		}
	}

	/// <summary>
	/// Sends the item's nuts value as the price for both nut and IAP purchases.
	/// </summary>
	void ReportPurchaseToAnalytics(ConfigData_Garage_Item item) {
		if (item.type == GarageItemType.Car) {
			Analytics.instance.CarPurchased(item.carId, item.nuts);
		} else if (item.type == GarageItemType.Driver) {
			Analytics.instance.HelmetPurchased(item.driverId, item.nuts);
		}
	}

	/// <summary>
	/// Moves the first parked element whose driver id matches to the end of the driver column. With
	/// 6 visible drivers it lands at y = 6 × 256 = 1536, the next free slot. The loop breaks at
	/// once because it has just removed an item from the list it is iterating.
	/// </summary>
	void OnGarageSetDriverOwned(PlayerCarDriverId id)
	{
		var elements = allHiddenScrollingElements;
		int count = elements.Count;
		// find element that matches new status
		for (int i = 0; i < count; i++)
		{
			GarageScrollingElement ge = allHiddenScrollingElements[i];
			if (ge.previewedItem.driverId == id)
			{
				elements.Remove(ge);
				elements = GetScrollingList(Mode.Driver).elements;
				float yStep = YStep;
				float yPos = elements.Count * yStep;
				ge.cameraY = yPos;
				ge.transform.localPosition = new Vector3(0f, yPos, 0f);
				ge.hidden = false;
				elements.Add(ge);
				break;
			}
		}
	}

	#endregion

	/// <summary>
	/// Stops the sender's animation if the screen was touched within the last second.
	/// </summary>
	void AnimLoopMessage(GameObject sender)
	{
		if ((MyInput.instance.timeSinceLastTouch < 1f) && sender.animation.isPlaying)
		{
			sender.animation.Stop();
		}
	}

	#region Animations

	/// <summary>
	/// Sets `_mode` to None first, so that handlers ignore input and the next column cannot be read
	/// as current. It captures the outgoing column's transform before that, slides it out over 0.15
	/// s, jumps the camera to the incoming column's highlighted Y, slides that column in, then
	/// restarts the camera task, sets the new mode and redraws.
	/// </summary>
	IEnumerator SwitchModeCR()
	{
		float duration = 0.15f;
		Mode fromMode = _mode;
		Mode toMode = (fromMode == Mode.Car ? Mode.Driver : Mode.Car);

		// hack to force current mode selector to slide off
		Transform tform = _currentScrollingList.transform;
		_mode = Mode.None;

		// stop the camera task because it doesn't respect movement
		_scrollingCameraTask.Kill();
		// The old task is killed so that it cannot move the camera during the slide.
		_scrollingCameraTask = null;

		// the mode buttons play a hand-stroking animation to communicate to player that they can be touched
		if (carModeButton.gameObject.activeInHierarchy)
		{
			// Resets the button animation and samples it at time 0 with full weight, so the button
			// returns to its first-frame pose before being hidden.
			carModeButton.animation.Reset();
			carModeButton.animation.Sample(carModeButton.animation.clip.name, 0f, 1f);
		}
		if (driverModeButton.gameObject.activeInHierarchy)
		{
			driverModeButton.animation.Reset();
			driverModeButton.animation.Sample(driverModeButton.animation.clip.name, 0f, 1f);
		}

		carModeButton.gameObject.SetActive(false);
		driverModeButton.gameObject.SetActive(false);
		mainButton.gameObject.SetActive(false);
		selectedText.visible = false;
		selectedIcon.visible = false;

		// slide out the current one
		float timer = duration;
		while (timer > 0f)
		{
			// t rises from 0 to 1 over the slide: with timer at 0.075, t = 0.5 and x = -2500.
			float t = 1f - Mathf.Clamp01(timer / duration);
			float x = Mathf.Lerp(0f, -5000f, t);
			tform.SetLocalPositionX(x);
			timer -= Time.deltaTime;
			yield return null;
		}
		// Sets the exact end position, because the last frame of the loop can stop short of it.
		tform.SetLocalPositionX(-5000f);

		
		// and slide in the next one
		scrollingCamera.transform.SetLocalPositionY(GetScrollingList(toMode).highlighted.cameraY);
		tform = GetScrollingList(toMode).transform;
		timer = duration;
		while (timer > 0f)
		{
			float t = 1f - Mathf.Clamp01(timer / duration);
			float x = Mathf.Lerp(-5000f, 0f, t);
			tform.SetLocalPositionX(x);
			timer -= Time.deltaTime;
			yield return null;
		}
		tform.SetLocalPositionX(0f);

		// restart the camera task
		_scrollingCameraTask = Task.Create(ScrollingCameraCR());
		_scrollingCameraTask.Run();

		// perform the mode change now for good measure
		_mode = toMode;
		// the scroll range is the new list's, one YStep per element as in Show
		cameraScroller.max = (_currentScrollingList.elements.Count - 1) * YStep;

		// send spent notification
		if (toMode == Mode.Car && onSwitchedToCarMode != null) {
			onSwitchedToCarMode();
		}

		// send spent notification
		if (toMode == Mode.Driver && onSwitchedToDriverMode != null) {
			onSwitchedToDriverMode();
		}
		
		// now fix up the UI etc
		RefreshUI();
	}


	Task _scrollingCameraTask;
	/// <summary>
	/// Runs for as long as the task lives. A new target starts a 0.3 s ease from the camera's
	/// current Y, and halfway through, at timer 0.15, the camera is at the midpoint. Once the timer
	/// goes negative, the camera is set exactly on the target and the timer rests at 0 until the
	/// next target.
	/// </summary>
	IEnumerator ScrollingCameraCR() {
		const float duration = 0.30f;
		float timer = 0f;
		float fromY = 0f;
		float toY = 0f;
		while (true) {
			if (_cameraTarget != null) {
				fromY = scrollingCamera.transform.localPosition.y;
				toY = _cameraTarget.cameraY;
				timer = duration;
				_cameraTarget = null;
			}

			if (timer < 0f) {
				scrollingCamera.transform.SetLocalPositionY(toY);
				timer = 0f;
			} else if (timer > 0f) {
				float t = 1f - Mathf.Clamp01(timer / duration);
				float y = Mathf.Lerp(fromY, toY, t);
				scrollingCamera.transform.SetLocalPositionY(y);
				timer -= Time.deltaTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Polls every frame and shows the helmet hint once, only when this is the current tab, no hint
	/// bar is showing, the player has been idle over 5 seconds and the car column is current, then
	/// ends.
	/// </summary>
	IEnumerator HintbarCR()
	{
		while (true)
		{
			if (UI.instance.currentScreen != null && UI.instance.currentScreen.tabGroup.currentTab == this && !HintBar.instance.isActive 
			    && MyInput.instance.timeSinceLastTouch > 5f && _mode == Mode.Car) {
				string message = Text.Get("hintsbar_helmet");
				HintBar.ArrowLocation arrowLocation = HintBar.ArrowLocation.LocationGarageMode;
				HintBar.instance.Show(message, true, arrowLocation);
				yield break;
			}

			yield return null;
		}
	}
	#endregion
}
