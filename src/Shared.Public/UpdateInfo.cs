namespace Shared.Public
{
	/// <summary>
	/// The update that the configuration server offers: its version, where to download it and what it brings.
	/// </summary>
	public class UpdateInfo
	{
		public string Version { get; set; }
		public string Url { get; set; }
		public string Description { get; set; }
		public string FileName { get; set; }
	}
}
