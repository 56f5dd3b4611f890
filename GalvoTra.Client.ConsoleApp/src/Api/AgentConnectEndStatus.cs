namespace GalvoTra.Client.ConsoleApp.Api;

/// <summary>
/// Agent連携完了APIのレスポンスステータス
/// </summary>
public enum AgentConnectEndStatus
{
    /// <summary>Agentによる認可が未完了</summary>
    NotReady,

    /// <summary>連携完了（Agent情報が返却されている）</summary>
    Success,

    /// <summary>有効期限切れ（もう一度連携からやり直し）</summary>
    Expired,

    /// <summary>既に連携済みのuuidが指定されている</summary>
    AlreadyConnected,

    /// <summary>予期しないエラー</summary>
    UnknownError,
}
