// Stand-in for Photon PUN's PunRPC attribute (marks methods PhotonView.RPC may call).
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }
