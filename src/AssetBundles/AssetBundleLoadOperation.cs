/*
 * Defines bundle-load operations that a coroutine can yield on and that are advanced by calling
 * Update. The simulation variant reports done at once. The manifest operation lets its base class
 * advance first, then stores the loaded manifest on AssetBundleManager when the request completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles {
    // Base class for all the AssetBundle loading operations.
    public abstract class AssetBundleLoadOperation : IEnumerator {
        public object Current => null;
        /// <summary>
        /// Returns true while the load is pending, so a coroutine yielding this operation keeps
        /// waiting until IsDone turns true.
        /// </summary>
        public bool MoveNext() => !IsDone ();
        public void Reset() { }
        public abstract bool Update();
        public abstract bool IsDone();
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    // Returns an asset that will be immediately available upon return.
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation (Object simulatedObject) {
            m_SimulatedObject = simulatedObject;
        }

        /// <summary>
        /// Returning false means no further updates are needed, which matches IsDone reporting true
        /// at once.
        /// </summary>
        public override bool Update() {
            return false;
        }

        public override bool IsDone() {
            return true;
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull {
        public AssetBundleLoadManifestOperation(string bundleName, string assetName, System.Type type)
            : base(bundleName, assetName, type)
        {
        }

        public override bool Update() {
            // Lets the inherited load step run before m_Request is checked; returns true to keep
            // updating while the request is unset or unfinished.
            base.Update();

            if (m_Request != null && m_Request.isDone) {
                // Publishes the manifest through a static property on AssetBundleManager, then
                // returns false to stop further updates.
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
                return false;
            } else
                return true;
        }
    }
}
