/*
 * Declares the enums for network region, connection state, authentication, matchmaking, lobby,
 * state sync, ownership, logging and RPC targets.
 */
using UnityEngine;

public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    /// <summary>
    /// Values are explicit and not in declaration order, so au is 5 while none is 4; casts from
    /// numbers must use these values, not positions.
    /// </summary>
    au = 5,
    none = 4
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    /// <summary>
    /// Byte-backed like the enums below, with None set to 255.
    /// </summary>
    None = byte.MaxValue
}

enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}
