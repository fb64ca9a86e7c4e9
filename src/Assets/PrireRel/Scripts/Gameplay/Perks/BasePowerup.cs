/*
 * Base class for timed perk components on the player car. Init registers the perk with the car
 * and, unless boosters are infinite, schedules RemovePerk after time seconds; RemovePerk reports
 * the removal, destroys the component and destroys its GameObject after _destroyTime.
 */
using UnityEngine;

namespace PrireRel.Perk
{
    public abstract class BasePowerup : MonoBehaviour
    {
        protected PlayerCar _playerCar;
        private float _time;
        private SceneTimeManager _sceneTimeManager;
		public abstract EPowerup PowerupType
        {
			get;
        }

		protected float _destroyTime = 5;

		internal void Init(PlayerCar playerCar, float time)
		{
			_playerCar = playerCar;
            _sceneTimeManager = SceneTimeManager.GetInstance;
            _time = time;
            InitParams();
            _playerCar.OnPerkReceived(this);
            if (!GameConfig.GetInstance.BoosterInfiniteTime)
            {
                Invoke("RemovePerk", time);
            }
        }

        /// <summary>
        /// TimeLeft counts down only while the scene is not paused.
        /// </summary>
        private void FixedUpdate()
        {
            if (_sceneTimeManager.IsPause)
            {
                return;
            }
            _time -= Time.fixedDeltaTime;
        }

        protected virtual void InitParams() {}
        
        /// <summary>
        /// PlayerCar checks IsNitro, then IsPoison, to route a perk; the other flags play no part
        /// in routing.
        /// </summary>
        public virtual bool IsNitro => PowerupType == EPowerup.Nitro;
        
        public virtual bool IsPoison => PowerupType == EPowerup.Poison;
        
        public virtual bool IsTank => PowerupType == EPowerup.Shield;

        public virtual bool IsMagnet => PowerupType == EPowerup.Magnet;

        public virtual bool IsDoubleCoin => PowerupType == EPowerup.DoubleCoin;

        void RemovePerk()
        {
			_playerCar.OnPerkRemoved(this);
            Destroy(this);
            Destroy(gameObject, _destroyTime);
		}

		public float TimeLeft { get { return _time; } }
    }
}
