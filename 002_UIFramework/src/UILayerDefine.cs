namespace UIFramework
{
	/// <summary>
	/// Canvas 排序层名字（UILayerEnum 的名字）
	/// </summary>
	public static class UILayerDefine
	{
		public static string GetLayerName(int layer)
		{
			return ((UILayerEnum)layer).ToString();
		}
	}
}
