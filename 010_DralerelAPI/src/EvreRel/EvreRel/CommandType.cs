namespace Talsaro.App.EvreRel
{
    /// <summary>
    /// 命令の種別（"Type:" 行。要求は Request、応答は Reply）
    /// </summary>
    public enum CommandType
    {
        /// <summary>要求</summary>
        Request,
        /// <summary>応答</summary>
        Reply,
    }
}
