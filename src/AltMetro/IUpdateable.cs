namespace AltMetro
{
	/// <summary>
	/// A page that refreshes itself from the values in ModMain.
	/// </summary>
	interface IUpdateable
	{
		void Update();
	}
}
