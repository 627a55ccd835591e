using System;
using System.Linq.Expressions;

namespace RENRILIO.Model.Shared
{
		#region ObjectWithChangeTrackerExtensions

		/// <summary>
		/// Extensions methods for the IObjectWtihChangeTracker interace. 
		/// </summary>
		public static class ObjectWithChangeTrackerExtensions
		{

			#region StartTracking

			/// <summary>
			/// Starts the tracking of an entity. 
			/// </summary>
			/// <typeparam name="T">The type of the entity. </typeparam>
			/// <param name="entity">The entity to start tracking. </param>
			/// <param name="isNew">Flag indicating if the entity is new or if it is an existing entity. </param>
			public static void StartTracking<T>(this T entity, bool isNew = false) where T : IObjectWithChangeTracker
			{
					// Null is ignored so callers may pass optional navigation values directly.
					if (entity == null)
						return;

					var changeTracker = entity.ChangeTracker;

					// The state is set before tracking is switched on, so the initial state is not
					// taken as a change.
					if (isNew)
					{
							// Set the state to added and start tracking for this entity. 
							changeTracker.State = ObjectState.Added;
							changeTracker.ChangeTrackingEnabled = true;
					}
					else
					{
							// Set the state to Unchanged and start tracking for the entity. 
							changeTracker.State = ObjectState.Unchanged;
							changeTracker.ChangeTrackingEnabled = true;
					}
			}

			#endregion StartTracking

			#region StopTracking

			/// <summary>
			/// Disables recording and resets the state; original values already recorded are kept.
			/// </summary>
			public static void StopTracking<T>(this T entity) where T : IObjectWithChangeTracker
			{
					if (entity == null)
						return;

					// Stop tracking changes for the entity and set the state back to the default value Unchanged. 
					entity.ChangeTracker.ChangeTrackingEnabled = false;
					entity.ChangeTracker.State = ObjectState.Unchanged;
			}

			#endregion

			#region MarkAsAdded

			/// <summary>
			/// Marks a new entity for insert.
			/// </summary>
			public static void MarkAsAdded<T>(this T entity)
					where T : IObjectWithChangeTracker
			{
					if (entity == null)
						return;

					var changeTracker = entity.ChangeTracker;

					// Change the State to Added. 
					changeTracker.ChangeTrackingEnabled = true;
					changeTracker.State = ObjectState.Added;
			}

			#endregion

			#region MarkAsModified

			/// <summary>
			/// Forces Modified, also on an Added entity, which turns a planned insert into an
			/// update.
			/// </summary>
			public static void MarkAsModified<T>(this T entity)
					where T : IObjectWithChangeTracker
			{
					if (entity == null)
						return;

					var changeTracker = entity.ChangeTracker;

					// Change the State to Modified. 
					changeTracker.ChangeTrackingEnabled = true;
					changeTracker.State = ObjectState.Modified;
			}

			#endregion

			#region MarkAsDeleted

			/// <summary>
			/// Setting Deleted raises ObjectStateChanging on the entities shown, which clears
			/// navigations and cascades to subscribed children.
			/// </summary>
			public static void MarkAsDeleted<T>(this T entity)
					where T : IObjectWithChangeTracker
			{
					if (entity == null)
						return;

					var changeTracker = entity.ChangeTracker;

					// Change the State to Deleted. 
					changeTracker.ChangeTrackingEnabled = true;
					changeTracker.State = ObjectState.Deleted;
			}

			#endregion

			#region MarkAsUnchanged

			/// <summary>
			/// Marks the entity as saved; original values and key change records are left in place.
			/// </summary>
			public static void MarkAsUnchanged<T>(this T entity)
					where T : IObjectWithChangeTracker
			{
					if (entity == null)
						return;

					var changeTracker = entity.ChangeTracker;

					// Change the State to Unchanged. 
					changeTracker.ChangeTrackingEnabled = true;
					changeTracker.State = ObjectState.Unchanged;
			}

			#endregion

			#region GetOriginalProperty

			/// <summary>
			/// Returns the original property value before the property was modified. 
			/// </summary>
			public static TProperty GetOriginalProperty<T, TProperty>(this T entity, Expression<Func<T, TProperty>> expression)
					where T : class, IObjectWithChangeTracker
			{
					// Throws KeyNotFoundException if the property has no recorded original value,
					// and a null entity is not checked.
					var propertyName = ModelSupport.GetPropertyName(expression);

					return (TProperty)entity.ChangeTracker.OriginalValues[propertyName];
			}

			#endregion

			#region IsPropertyModified

			/// <summary>
			/// Determines if a property was modified before its original property value was set. 
			/// </summary>
			public static bool IsPropertyModified<T>(this T entity, string propertyName)
					where T : IObjectWithChangeTracker
			{
					if (entity == null)
					{
							throw new ArgumentNullException(nameof(entity));
					}

					// A property counts as modified once its original value is recorded, even if
					// it was later set back.
					var propertyModified = entity.ChangeTracker.OriginalValues.ContainsKey(propertyName);

					return propertyModified;
			}

			/// <summary>
			/// Determines if a property was modified before its original property value was set. 
			/// </summary>
			public static bool IsPropertyModified<T, TProperty>(this T entity, Expression<Func<T, TProperty>> expression)
					where T : class, IObjectWithChangeTracker
			{
					if (entity == null)
					{
							throw new ArgumentNullException(nameof(entity));
					}

					// Resolves the property name from a lambda so callers avoid string literals.
					var propertyName = ModelSupport.GetPropertyName(expression);

					var propertyModified = entity.IsPropertyModified(propertyName);

					return propertyModified;
			}

			#endregion

		}

		#endregion

}
