// Replacement of PNetU's NetBehaviour: a component beside a NetworkView, told when its view is created.
using UnityEngine;

namespace PNetU
{
    public class NetBehaviour : MonoBehaviour
    {
        NetworkView view;

        /// <summary>The NetworkView on this game object.</summary>
        public NetworkView netView
        {
            get
            {
                if (!view) view = GetComponent<NetworkView>();
                return view;
            }
        }

        /// <summary>Called after the view was instantiated by the server and its owner is known.</summary>
        protected virtual void OnFinishedCreating() { }

        internal void FinishedCreating() { OnFinishedCreating(); }
    }
}
