namespace Talsaro.App.HistManager
{
    /// <summary>
	/// プログレス画面のキャンセルボタンが押されたかどうかを確認するためのデリゲート。
    /// </summary>
    /// <returns>キャンセルが押されているか否か。</returns>
    public delegate bool HasCanceledDelegate();
}
