namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// クラウドフォルダ選択ツリーの1行 (TreeList のデータソース)
    /// dirPath はコンテナ直下からのパス。コンテナ(ルート)は null。
    /// </summary>
    public class FolderTreeNode
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public int ImageIndex { get; set; }

        public string Name { get; set; } = string.Empty;

        public string dirPath { get; set; }
    }
}
