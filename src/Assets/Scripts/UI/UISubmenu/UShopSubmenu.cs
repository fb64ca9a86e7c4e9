/*
 * Car shop submenu built around a scroller. Init maps each car view's RectTransform to its view,
 * and the scroller's central-anchor event calls SelectCentralAnchor, which moves the particle
 * highlight; UpdateVisuals then shows exactly one of the buy, select or like-us buttons.
 * selectedCar holds the player's pick, and when the submenu is disabled the main camera is shown
 * again and a new player car is spawned if that pick differs from the current prefab. Enabling the
 * submenu hides the main camera through a deferred Invoke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using AutoLocalization;
using PrireRel.Account;

public class UShopSubmenu : UISubmenu
{
    Dictionary<RectTransform, UCarShopView> carShopViews = new Dictionary<RectTransform, UCarShopView>();

    public RectTransform carButtonsParent;
    public ScrollRectExtended scroller;
    public TextIdLocalizer currentCarTitle;
    
    public UPurchaseCarButton buyCarButton;
    public USelectCarButton selectCarButton;
    public ULikeUsGetCarButton likeUsGetCarButton;

    private List<ICarShopButton> iButtons = new List<ICarShopButton>();

    MainCameraController _mainCameraController;

    bool _inited;

    UCarShopView _centeredView;
    public PlayerCar selectedCar;

    internal void PurchaseCenteredCar()
    {
        var purchaseCar = centeredCar;
        // The callback reads centeredCar when it runs, so it selects whichever car is centered at
        // that moment.
        centeredCar.TryPurchase(() => { selectedCar = centeredCar; UpdateVisuals(); });
        
        
    }

    internal void SelectCenteredCar()
    {
        selectedCar = centeredCar;

        UpdateVisuals();
    }

    private void Awake() 
    {
        _mainCameraController = PrefabSingleton<MainCameraController>.GetInstance;
    }
    private void Start() 
    {
        Init();
    }

    private void Init()
    {
        // The guard lets GetCarsTotalCount build the map before Start, after which Start skips the
        // work.
        if (_inited)
        {
            return;
        }
        _inited = true;

        iButtons.Add(buyCarButton); //order is important
        iButtons.Add(selectCarButton);
        iButtons.Add(likeUsGetCarButton);
        scroller._onCentralAnchorSwitched += SelectCentralAnchor;

        var shopCarViews = scroller.GetComponentsInChildren<UCarShopView>();

        selectedCar = WorldManager.GetInstance.PlayerCarPrefab;
        RectTransform selectCar = null;

        foreach(var shopCar in shopCarViews)
        {
            RectTransform rt = (RectTransform)shopCar.transform;
            carShopViews.Add(rt, shopCar);

            if(shopCar.target == selectedCar)
            {
                selectCar = rt;
            }
        }
        // If the current car has no view, falls back to the first entry the dictionary enumerates;
        // with no views at all, selectCar stays null.
        if(!selectCar)
        {
            var enumerator = carShopViews.GetEnumerator();
            if(enumerator.MoveNext())
            {
                selectCar = enumerator.Current.Key;
            }
        }

        scroller.Select(selectCar, true);
        SelectCentralAnchor(selectCar);
    }

    internal int GetCarsTotalCount()
    {
        Init();
        return carShopViews.Count;
    }

    public void UpdateVisuals()
    {
        ICarShopButton activeButton = null;
        bool IsCurrentCarPurchased = false;

        var car = _centeredView.target;
        currentCarTitle.UpdateText(car.localizationName);

        // A default start car always counts as owned; an unpurchased LikeUsOnFacebook car gets the
        // like-us button, and any other unpurchased car gets the buy button.
        if(car.priceType == PlayerCar.PriceType.defaultStartCar)
        {
            IsCurrentCarPurchased = true;
        }
        else 
        {
            IsCurrentCarPurchased = PlayerAccount.GetOrCreateInstance.GetIsCarPurchased(car).Value;
        }

        if(IsCurrentCarPurchased)
        {
            activeButton = selectCarButton;
        }
        else if(car.priceType == PlayerCar.PriceType.LikeUsOnFacebook)
        {
            activeButton = likeUsGetCarButton;
        }
        else 
        {
            activeButton = buyCarButton;
        }

        foreach(var i in iButtons)
        {
            if(i == activeButton)
            {
                i.Display(car);
            }
            else 
            {
                i.Hide();
            }
        }
    }

    public void SelectCentralAnchor(RectTransform newCenter)
    {
        var prevSelectedView = _centeredView;
        // A null or unknown key throws in the indexer before _centeredView changes, so the log
        // runs and UpdateVisuals redraws the previous car.
        try{
            _centeredView = carShopViews[newCenter];
            if(prevSelectedView)
            {
                prevSelectedView.OnDeselected();
            }
            _centeredView.OnSelected();
        }catch(System.Exception)
        {
            Debug.Log("Exception");
        }
        
        UpdateVisuals();
    }

    public PlayerCar centeredCar
    {
        get
        {
            return _centeredView.target; 
        }
    }

    private void OnEnable()
    {
        if(_centeredView)
        {
            _centeredView.OnSelected();
        }
        // A zero-delay Invoke runs PostOnEnabled after this call instead of inside OnEnable.
        Invoke("PostOnEnabled", 0);
    }
    private void PostOnEnabled()
    {
        _mainCameraController.SetMainCameraDisplaying(false);
    }  
    protected override void OnDisable()
    {
        base.OnDisable();
        // Without a camera controller, both the camera switch and the car respawn are skipped.
        if(!_mainCameraController)  {return;}
        
        _mainCameraController.SetMainCameraDisplaying(true);
        SpawnNewPlayerCar();
    }

    private void SpawnNewPlayerCar()
    {
        if(WorldManager.GetInstance.PlayerCarPrefab == selectedCar)
        {
            return; //if not change
        }

        // The camera controller is notified before the new car is spawned.
        PrefabSingleton<MainCameraController>.GetInstance.OnPlayerCarSwitch();
        WorldManager.GetInstance.SpawnNewPlayerCar(selectedCar);
    }

    /// <summary>
    /// The back button in this submenu returns to the main menu instead of exiting the game.
    /// </summary>
    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
    protected override void OnBackButtonPressed()
    {
        PrefabSingleton<UIManager>.GetInstance.OpenMainMenu();
    }
}
