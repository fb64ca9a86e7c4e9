/*
 * Base behaviour for traffic cars. On activation it picks one child CarView at pseudorandom,
 * resets the collider offset, activates view and motor, and starts a repeating distance check;
 * when useSiren is set it also registers with the siren controller. The check runs every 0.1 s and
 * disposes the car through ResourcesManager once it is over 20 units from the player in the
 * relevant direction and not visible. OnDispose stops that check, fires onDispose and unregisters
 * the siren. Activate relies on the collider, motor and view list cached by InitComponents.
 */
using System;
using PrireRel.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace PrireRel
{
    public abstract class BaseFlyweightCar : FlyweightBehaviour, ICar
    {
       
        private CarView _carView;
        private Collider2D _carCollider;
        protected GameConfig _gameConfig;
        public bool _isCar;
        protected CarMotor _carMotor;
        public bool useSiren = false;

        public Action onDispose = null;

        public override void Activate()
        {
            base.Activate();
            PrepareCarView();
            
            // Clears an offset left by UpdateColliderOffset from an earlier activation.
            _carCollider.offset = Vector2.zero;
            MyCarView.Activate();
            _carMotor.Activate();
            PrepareDismissCheck();

            if (useSiren)
            {
                SirenAudioController.GetInstance.Register(this);
            }
        }
        

        protected override void InitComponents()
        {
            _isCar = GetIsCar;
            _gameConfig = GameConfig.GetInstance;
            _carCollider = GetComponent<Collider2D>();
            _carMotor = GetComponent<CarMotor>();
            _carMotor.InitComponents(this);
            
            // Passing true includes inactive children, so views disabled by PrepareCarView are
            // still found.
            _allCarViews = GetComponentsInChildren<CarView>(true);
            
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Stops the repeating CheckDispose started in PrepareDismissCheck.
            CancelInvoke();
            if (onDispose != null)
            {
                onDispose.Invoke();
            }

            if (useSiren)
            {
                SirenAudioController.GetInstance.Unregister(this);
            }
        }

        protected virtual void Start()
        {
            // Activates here only when nothing has activated the car yet.
            if (!_activatedFirstTime)
            {
                Activate();
            }
        }
        
        

        CarView[] _allCarViews;
        protected virtual void PrepareCarView()
        {
            CarView chosenView = null;
            
            if (_allCarViews.Length > 0)
                chosenView = _allCarViews[WorldManager.GetInstance.GetNextPseudorandomInt(_allCarViews.Length)];

            for (int i = 0; i < _allCarViews.Length; i++)
            {
                var carView = _allCarViews[i];
                if (chosenView == carView)
                {
                    carView.gameObject.SetActive(true);
                }
                else
                {
                    carView.gameObject.SetActive(false);
                }

            }

            MyCarView = chosenView;
            
            if(!MyCarView)
            {
                Debug.LogWarning("Please attach car view!");
                MyCarView = GetComponentInChildren<SpriteRenderer>().gameObject.AddComponent<CarView>();
            }

            MyCarView.InitComponents(this);
            
        }

        protected virtual bool GetIsCar => true;

        public virtual void UpdateColliderOffset(CarView carView)
        {
            Vector2 colliderOffset = carView.transform.position - transform.position;
            if (_carMotor.DirectionOppositePlayer)
            {
                // The Y of the offset is negated for cars driving opposite the player, so a view
                // 0.5 above the root gives -0.5.
                colliderOffset[1] = -colliderOffset[1];
            }
            CarCollider.offset = colliderOffset;
        }

        internal Collider2D CarCollider => _carCollider;

        public CarMotor CarMotor => _carMotor;

        protected virtual void PrepareDismissCheck()
        {
            InvokeRepeating("CheckDispose", 0.1f, 0.1f);
        }

        public SpriteRenderer MyRenderer => MyCarView._spriteRenderer;

        protected virtual void CheckDispose()
        {
            bool isOverPlayer = _playerCar.CarMotor.IsFaster(_carMotor);
            
            if(!IsAlive)
            {
                isOverPlayer = true;
            }

            float dist;
            // For oncoming cars, dead cars, or when the player's motor IsFaster, distance is
            // player y minus car y; otherwise it is car y minus player y. A player at 100 and an
            // oncoming car at 75 gives 25, above the 20 limit.
            if (_carMotor.DirectionOppositePlayer || isOverPlayer)
            {
                dist = _playerCar.transform.position.y - transform.position.y;
                
            }
            else
            {
                dist = transform.position.y - _playerCar.transform.position.y;
            }
            
            if(dist > 20f)
            {
                TryDisposeByRenderer();
            }
        }

        protected void TryDisposeByRenderer()
        {
            // A visible car is kept and checked again on the next 0.1 s tick.
            if (!MyRenderer.isVisible)
            {
                ResourcesManager.GetInstance.Dispose(this);
            }
        }

        public virtual bool IsAlive => true;

        public CarView MyCarView
        {
            get => _carView;
            private set => _carView = value;
        }

        public bool Stopped => _carMotor.Stopped;
        public bool ZeroSpeedClass => _carMotor.SpeedClass == SpeedClass._0;
        public bool isGhostCar { get; internal set; }

        Transform ICar.transform => transform;
    }
}
