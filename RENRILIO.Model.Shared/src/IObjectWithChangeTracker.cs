namespace RENRILIO.Model.Shared
{
	#region IObjectWithChangeTracker Interface

	/// <summary>
	/// Implemented by every entity that carries its own change state.
	/// </summary>
	public interface IObjectWithChangeTracker
	{
		/// <summary>
		/// A ObjectChangeTracker object that is used to track the changes of a domain object. 
		/// </summary>
		ObjectChangeTracker ChangeTracker { get; }
	}

	#endregion
}
