// Stand-in for the RPC attribute (Unity/Photon PUN, not here): marks a method that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class RPCAttribute : Attribute {
}
