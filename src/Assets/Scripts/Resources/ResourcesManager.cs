/*
 * Pools reusable game objects, keyed by the prefab they were instantiated from. Spawn takes an
 * instance from that prefab's queue or instantiates a new one, registering it as a flyweight that
 * survives scene loads. Dispose deactivates the instance, parents it under this manager and queues
 * it again, or destroys it when it has no prefab. InitializeResources must run first because it
 * creates the pool dictionary. FlyweightBehaviour supplies the activation and disposal hooks, and
 * every tracked instance still in use is reclaimed on each scene load.
 */
using System.Collections.Generic;
using UnityEngine;
using PrireRel.Loot;
using PrireRel.Road;
using UnityEngine.SceneManagement;

namespace PrireRel.Resources
{

    public class ResourcesManager : UnitySingleton<ResourcesManager>
    {
        /// <summary>
        /// Guards InitializeResources so a second call keeps the existing pool instead of replacing
        /// it and losing queued instances.
        /// </summary>
        bool inited;

        /// <summary>
        /// Off-screen position where prewarmed objects are spawned before they go back to the pool.
        /// </summary>
        Vector2 _spawnPos = new Vector2(-1000, -1000);

        /// <summary>
        /// Maps each prefab to its idle instances; it stays null until PerformInit, so spawning or
        /// disposing pooled objects needs InitializeResources first.
        /// </summary>
        Dictionary<FlyweightBehaviour, Queue<FlyweightBehaviour>> _objectPool;

        /// <summary>
        /// Every pooled instance ever created, used to return all of them at once; entries are
        /// never removed here.
        /// </summary>
        List<FlyweightBehaviour> myFlyweights = new List<FlyweightBehaviour>();

        bool USE_OBJECT_POOL = true;

        protected override void OnAwake()
        {
            base.OnAwake();
            gameObject.name = "Game Initializator";
        }

        public void DisposeAll()
        {
            // IsDisposed skips instances already in the pool, and Dispose also returns early for
            // inactive objects.
            myFlyweights.ForEach(f => { if (!f.IsDisposed) Dispose(f); });
        }

        protected override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Pooled instances persist across scenes through DontDestroyOnLoad, so any still in
            // use are reclaimed when a new scene loads.
            myFlyweights.ForEach(f => { if (!f.IsDisposed) Dispose(f); });
        }

        internal void InitializeResources()
        {
            if (inited) return;

            PerformInit();
            inited = true;
        }

        void PerformInit()
        {
            _objectPool = new Dictionary<FlyweightBehaviour, Queue<FlyweightBehaviour>>();
        }

        void CreateObjectPoolForRoadBlocks(ContentStorage contentStorage, int startPoolSize)
        {
            // All instances are spawned before any is disposed; disposing inside the loop would
            // let the next Spawn dequeue the same object, leaving one instance per prefab.
            List<FlyweightBehaviour> itemsToDispose = new List<FlyweightBehaviour>();
            for (int i = 0; i < contentStorage.roadZoneStorage.allRoadZones.Length; i++)
            {
                RoadZone roadZone = contentStorage.roadZoneStorage.allRoadZones[i];
                CreateRoadBlocksForRoadZone(roadZone, startPoolSize, itemsToDispose);
            }
            for (int i = 0; i < itemsToDispose.Count; i++)
            {
                FlyweightBehaviour item = itemsToDispose[i];
                Dispose(item);
            }
        }

        void CreateRoadBlocksForRoadZone(RoadZone roadZone, int startPoolSize, List<FlyweightBehaviour> itemsToDispose)
        {
            for (int i = 0; i < roadZone.roadClasses.Length; i++)
            {
                RoadClass roadClass = roadZone.roadClasses[i];
                // Each category yields startPoolSize copies of each prefab: with startPoolSize 3
                // and two simple prefabs, a road class adds six simple blocks.
                for (int j = 0; j < startPoolSize; j++)
                {
                    for (int k = 0; k < roadClass.transitionRoadBlockPrefabs.Count; k++)
                    {
                        RoadBlock roadBlock = roadClass.transitionRoadBlockPrefabs[k];
                        RoadBlock block = SpawnRoadBlock(roadBlock);
                        itemsToDispose.Add(block);
                    }
                }
                for (int j = 0; j < startPoolSize; j++)
                {
                    for (int k = 0; k < roadClass.crossroadRoadBlockPrefabs.Count; k++)
                    {
                        RoadBlock roadBlock = roadClass.crossroadRoadBlockPrefabs[k];
                        RoadBlock block = SpawnRoadBlock(roadBlock);
                        itemsToDispose.Add(block);
                    }
                }
                for (int j = 0; j < startPoolSize; j++)
                {
                    for (int k = 0; k < roadClass.simpleRoadBlockPrefabs.Count; k++)
                    {
                        RoadBlock roadBlock = roadClass.simpleRoadBlockPrefabs[k];
                        RoadBlock block = SpawnRoadBlock(roadBlock);
                        itemsToDispose.Add(block);
                    }
                }

            }
        }

        void CreateObjectPoolForFlyweightCars(ContentStorage contentStorage, int startPoolSize)
        {
            List<FlyweightBehaviour> itemsToDispose = new List<FlyweightBehaviour>();
            for (int i = 0; i < contentStorage.obstacleCars.Length; i++)
            {
                Car obstacleCar = contentStorage.obstacleCars[i];
                for (int j = 0; j < startPoolSize; j++)
                {
                    Car obstacle = Spawn(obstacleCar, _spawnPos);
                    itemsToDispose.Add(obstacle);
                }
            }
            for (int i = 0; i < contentStorage.crossroadCars.Length; i++)
            {
                CrossroadCar crossroadCar = contentStorage.crossroadCars[i];
                for (int j = 0; j < startPoolSize; j++)
                {
                    CrossroadCar crossroad = Spawn(crossroadCar, _spawnPos);
                    itemsToDispose.Add(crossroad);
                }
            }
            // Coins and fuel tanks have one prefab each, so this adds startPoolSize of each.
            for (int j = 0; j < startPoolSize; j++)
            {
                Coin coin = Spawn(contentStorage.coinPrefab, _spawnPos);
                itemsToDispose.Add(coin);

                BenzinTank benzin = Spawn(contentStorage.benzinPrefab, _spawnPos);
                itemsToDispose.Add(benzin);
            }
            for (int i = 0; i < itemsToDispose.Count; i++)
            {
                FlyweightBehaviour item = itemsToDispose[i];
                Dispose(item);
            }
        }

        RoadBlock SpawnRoadBlock(RoadBlock prefab)
        {
            RoadBlock block = Spawn(prefab, _spawnPos);
            block.transform.position = _spawnPos;
            // Clears any situation left from earlier use, so a pooled block carries none.
            block.AssignedSituation = null;
            return block;
        }

        public T Spawn<T>(T prefab, Vector3 position) where T : FlyweightBehaviour
        {
            // The position-only overload uses identity rotation, and the rotation-only overload
            // below uses the origin.
            return Spawn(prefab, position, Quaternion.Euler(Vector3.zero));
        }

        public T Spawn<T>(T prefab, Quaternion rot) where T : FlyweightBehaviour
        {
            return Spawn(prefab, Vector3.zero, rot);
        }

        public T Spawn<T>(T prefab) where T : FlyweightBehaviour
        {
            return Spawn(prefab, Vector3.zero);
        }

        public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : FlyweightBehaviour
        {
            if (prefab == null)
            {
                Debug.LogError("Prefab cannot be null!");
                return null;
            }

            T spawnedInstance = null;
            // The first request for a prefab creates an empty queue, so a new prefab falls through
            // to Instantiate.
            Queue<FlyweightBehaviour> poolCollection = GetCollection(prefab);
            if (poolCollection.Count > 0)
            {
                spawnedInstance = (T)poolCollection.Dequeue();
            }
            else
            {
                spawnedInstance = Instantiate(prefab, position, rotation);

                // Classes that return false for IsFlyweightClass never get a prefab, so Dispose
                // destroys them instead of queuing them.
                bool itemIsFlyweight = spawnedInstance.IsFlyweightClass;
                if (USE_OBJECT_POOL && itemIsFlyweight)
                {
                    spawnedInstance.SetupFlyweight(prefab);

                    myFlyweights.Add(spawnedInstance);
                }
            }
            // Clears the parent set by Dispose before Activate attaches the instance to the shared
            // flyweight root.
            spawnedInstance.transform.parent = null;
            spawnedInstance.transform.position = position;
            spawnedInstance.transform.rotation = rotation;

            // A dequeued instance still has IsDisposed set from its last Dispose, so it is reset
            // here.
            spawnedInstance.IsDisposed = false;

            spawnedInstance.Activate();

            return spawnedInstance;
        }

        Queue<FlyweightBehaviour> GetCollection(FlyweightBehaviour prefab)
        {
            Queue<FlyweightBehaviour> collection;
            if (!_objectPool.TryGetValue(prefab, out collection))
            {
                collection = new Queue<FlyweightBehaviour>();
                // The prefab is the key, so all instances of one prefab share a queue.
                _objectPool[prefab] = collection;
            }

            return collection;
        }

        protected override bool OrderDontDestroyOnLoad
        {
            get { return true; }
        }

        public void Dispose(FlyweightBehaviour obj)
        {
            // Inactive objects are treated as already disposed, which stops one instance from
            // being queued twice.
            if (obj == null || !obj.gameObject.activeSelf)
            {
                return;
            }

            obj.IsDisposed = true;

            bool shouldDestroy = false;
            if (USE_OBJECT_POOL)
            {
                // Prefab is set only by SetupFlyweight, so scene-placed objects and non-flyweight
                // classes reach the destroy branch.
                FlyweightBehaviour prefab = obj.Prefab;
                if (prefab != null)
                {

                    obj.gameObject.SetActive(false);
                    obj.gameObject.transform.parent = transform;

                    Queue<FlyweightBehaviour> collection = GetCollection(prefab);
                    collection.Enqueue(obj);

                    // Runs after the object is deactivated and queued, letting subclasses clear
                    // their own state.
                    obj.OnDispose();
                }
                else
                {
                    shouldDestroy = true;
                }
            }
            else
            {
                shouldDestroy = true;
            }
            if (shouldDestroy)
            {
                Destroy(obj.gameObject);
            }
        }
    }

    public abstract class FlyweightBehaviour : MonoBehaviour
    {
        bool _isFlyweight;
        bool _isDisposed;
        FlyweightBehaviour _prefab;

        /// <summary>
        /// Shared parent for active pooled instances, created on first use and kept across scenes.
        /// </summary>
        public static GameObject FlyweightGOs;

        protected RoadManager _roadManager;
        protected PlayerCar _playerCar;

        /// <summary>
        /// Lets InitComponents run once per instance even though a pooled object is activated many
        /// times.
        /// </summary>
        protected bool _activatedFirstTime;

        public bool IsDisposed
        {
            get { return _isDisposed; }
            set { _isDisposed = value; }
        }
        public FlyweightBehaviour Prefab
        {
            get { return _prefab; }
        }

        public bool IsFlyweight
        {
            get { return _isFlyweight; }
        }

        public virtual bool IsFlyweightClass
        {
            get { return true; }
        }

        public virtual bool DeactivateOnDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Called only when Spawn first instantiates the object; marks it as pooled and keeps it
        /// alive across scene loads.
        /// </summary>
        public void SetupFlyweight(FlyweightBehaviour prefab)
        {
            _prefab = prefab;
            _isFlyweight = true;
            DontDestroyOnLoad(gameObject);
        }

        public virtual void Activate()
        {
            gameObject.SetActive(true);
            AttachToParentInGoHierarchy();

            // Fetched again on each activation because OnDispose clears these references.
            _roadManager = RoadManager.GetInstance;
            _playerCar = PlayerCar.GetInstance;

            if (!_activatedFirstTime)
            {
                InitComponents();
                _activatedFirstTime = true;
            }
        }

        protected virtual void InitComponents()
        {
        }

        protected virtual void AttachToParentInGoHierarchy()
        {
            // Only pooled instances are moved; scene-placed objects keep their own parent.
            if (IsFlyweight)
            {
                if (!FlyweightGOs)
                {
                    FlyweightGOs = new GameObject("FlyweightGOs");
                    DontDestroyOnLoad(FlyweightGOs);
                }

                transform.parent = FlyweightGOs.transform;
            }
        }
        public virtual void OnDispose()
        {
            _roadManager = null;
            _playerCar = null;
        }
    }
}
