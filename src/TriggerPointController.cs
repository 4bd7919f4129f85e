/*
 * When any collider enters this trigger, sends RPC 49 to the server through the object's network
 * view.
 */
using UnityEngine;

public class TriggerPointController : MonoBehaviour
    {
        public PNetU.NetworkView netView;

        void Awake()
        {
            netView = GetComponent<PNetU.NetworkView>();
        }

        void OnTriggerEnter(Collider imOn)
        {
            netView.RPC(49, RPCMode.Server);
        }
    }
