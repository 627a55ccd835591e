/*
 * Holds one row keyed by PartNum, OrderStep, CallNum and ID_Ressource, linked to one Ressource,
 * and tracks its own changes. While tracking is on and the entity is not Added, each key setter
 * logs the first original value and the latest new value in PrimaryKeyChangeInfos. Each scalar
 * change marks the tracker Modified and raises PropertyChanged. Setting Ressource runs
 * FixupRessource, which moves this object between the resources' back collections, copies the
 * resource ID into ID_Ressource and records the old link as an original value. Fixups are skipped
 * during deserialization, and tracking is switched on when it ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Linq;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared {
	/// <summary>
	/// IsReference keeps shared references, so this object and the Ressource that lists it in its
	/// collection can point at each other in one serialized graph.
	/// </summary>
	[DataContract(IsReference=true)]
	[KnownType(typeof(Ressource))]
	public class Mapping_DefOrderStep_Ressource: IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated {
	
		private string _partNum;
	
		private short _orderStep;
	
		private short _callNum;
	
		private int _iD_Ressource;
	
		private int _iD_RootRessource;
	
		private Ressource _ressource;
	
	
		/// <summary>
		/// The EntityKey gets only its entity set name here; no key values are filled in.
		/// </summary>
		public Mapping_DefOrderStep_Ressource()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new EntityKey();
			UniqueKey.EntitySetName = "Mapping_DefOrderStep_Ressource";
		}
	
		[DataMember]	
		public EntityKey UniqueKey
		{
			get;
			set;
		}
	
		[DataMember]
		public string PartNum
		{
			get { return _partNum; }
			set
			{
				// Only a real change goes on; assigning an equal string leaves the state, the
				// change map and listeners untouched.
				if (_partNum != value)
				{
					
					// Key changes are logged only while tracking is on and the state is not Added.
					// The entry from the first change is reused, so PartNum going A, then B, then
					// C leaves OriginalValue A and NewValue C.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added )
					{
						// The map is a settable, serialized member and may be null here, so it is
						// rebuilt before use.
						if(PrimaryKeyChangeInfos == null) {
						    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if(PrimaryKeyChangeInfos.ContainsKey("PartNum"))
						{
						    primaryKeyChangeInfo = PrimaryKeyChangeInfos["PartNum"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "PartNum";
							primaryKeyChangeInfo.OriginalValue = _partNum;
							PrimaryKeyChangeInfos.Add("PartNum", primaryKeyChangeInfo);
						}

						primaryKeyChangeInfo.NewValue = value;
					}
					_partNum = value;
					OnPropertyChanged("PartNum");
				}
			}
		}
	
		[DataMember]
		public short OrderStep
		{
			get { return _orderStep; }
			set
			{
				if (_orderStep != value)
				{
					
					// Same logging as PartNum. OrderStep 3 then 5 then back to 3 ends with
					// OriginalValue 3 and NewValue 3, and the entry stays, so IsPrimaryKeyUpdated
					// still returns true.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added )
					{
						if(PrimaryKeyChangeInfos == null) {
						    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if(PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
						{
						    primaryKeyChangeInfo = PrimaryKeyChangeInfos["OrderStep"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "OrderStep";
							primaryKeyChangeInfo.OriginalValue = _orderStep;
							PrimaryKeyChangeInfos.Add("OrderStep", primaryKeyChangeInfo);
						}

						primaryKeyChangeInfo.NewValue = value;
					}
					_orderStep = value;
					OnPropertyChanged("OrderStep");
				}
			}
		}
	
		[DataMember]
		public short CallNum
		{
			get { return _callNum; }
			set
			{
				if (_callNum != value)
				{
					
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added )
					{
						if(PrimaryKeyChangeInfos == null) {
						    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if(PrimaryKeyChangeInfos.ContainsKey("CallNum"))
						{
						    primaryKeyChangeInfo = PrimaryKeyChangeInfos["CallNum"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "CallNum";
							primaryKeyChangeInfo.OriginalValue = _callNum;
							PrimaryKeyChangeInfos.Add("CallNum", primaryKeyChangeInfo);
						}

						primaryKeyChangeInfo.NewValue = value;
					}
					_callNum = value;
					OnPropertyChanged("CallNum");
				}
			}
		}
	
		[DataMember]
		public int ID_Ressource
		{
			get { return _iD_Ressource; }
			set
			{
				if (_iD_Ressource != value)
				{
					
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added )
					{
						if(PrimaryKeyChangeInfos == null) {
						    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if(PrimaryKeyChangeInfos.ContainsKey("ID_Ressource"))
						{
						    primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Ressource"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "ID_Ressource";
							primaryKeyChangeInfo.OriginalValue = _iD_Ressource;
							PrimaryKeyChangeInfos.Add("ID_Ressource", primaryKeyChangeInfo);
						}

						primaryKeyChangeInfo.NewValue = value;
					}
					// Outside deserialization, a linked Ressource with a different ID is unlinked
					// before the field changes, so FixupRessource removes this object from that
					// resource's collection.
					if (!IsDeserializing)
					{
						if (Ressource != null && Ressource.ID != value)
						{
							Ressource = null;
						}
					}
					_iD_Ressource = value;
					OnPropertyChanged("ID_Ressource");
				}
			}
		}
	
		/// <summary>
		/// A plain value: no key-change entry and no link depend on it.
		/// </summary>
		[DataMember]
		public int ID_RootRessource
		{
			get { return _iD_RootRessource; }
			set
			{
				if (_iD_RootRessource != value)
				{
					
					_iD_RootRessource = value;
					OnPropertyChanged("ID_RootRessource");
				}
			}
		}
	
	
		[DataMember]
		public Ressource Ressource
		{
			get { return _ressource; }
			set
			{
				if (!ReferenceEquals(_ressource, value))
				{
					// With tracking on and the entity not Added, the link may only move to a
					// resource whose ID equals ID_Ressource. Any other resource throws
					// InvalidOperationException before anything changes. Null always passes.
					if(ChangeTracker.ChangeTrackingEnabled 
					  && ChangeTracker.State != ObjectState.Added
					  && value != null)
					{
						if(ID_Ressource != value.ID)
						{
							throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
						}
					}
					// The old resource is kept so FixupRessource can take this object out of its
					// collection.
					var previousValue = _ressource;
					_ressource = value;
					FixupRessource(previousValue);
					OnNavigationPropertyChanged("Ressource");
				}
			}
		}
		
		public Boolean IsPrimaryKeyUpdated()
		{
		    return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0) ;
		}
		
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
	
	
		/// <summary>
		/// Added and Deleted states are kept; only other states become Modified.
		/// </summary>
		protected virtual void OnPropertyChanged(String propertyName)
		{
			if (ChangeTracker.State != ObjectState.Added && ChangeTracker.State != ObjectState.Deleted)
			{
				ChangeTracker.State = ObjectState.Modified;
			}
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	
		/// <summary>
		/// Link changes leave the state alone; FixupRessource records them as original values
		/// instead.
		/// </summary>
		protected virtual void OnNavigationPropertyChanged(String propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}
		private event PropertyChangedEventHandler _propertyChanged;
	
		#region ChangeTracking
	
		#region ObjectState
		
        /// <summary>
        /// Created on first read. The setter moves the HandleObjectStateChanging subscription from
        /// the old tracker to the new one.
        /// </summary>
        private ObjectChangeTracker _changeTracker;
         
		[DataMember]
        public ObjectChangeTracker ChangeTracker 
        {
            get 
            { 
                if (_changeTracker == null)
                {
                    _changeTracker = new ObjectChangeTracker();
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
                return _changeTracker;
            }
            set
            {
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
                }
                _changeTracker = value;
                if(_changeTracker != null)
                {
                    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
                }
            }
        }

		/// <summary>
		/// Clearing the link here also removes this object from the resource's collection through
		/// FixupRessource.
		/// </summary>
		void HandleObjectStateChanging(object sender,  ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }     
        }
		
		#endregion
	
		/// <summary>
		/// As a handler for another object's state event, marks this entity deleted when that
		/// object moves to Deleted.
		/// </summary>
		internal void HandleCascadeDelete(object sender,  ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }      
        }
		
		#region Extension Methods
		/// <summary>
		/// True from OnDeserializingMethod until OnDeserializedMethod, so links set by the
		/// serializer are not fixed up or cleared.
		/// </summary>
		protected bool IsDeserializing { get; private set; }
		
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context)
		{
		    IsDeserializing = true;
		}
		
		[OnDeserialized]
		public void OnDeserializedMethod(StreamingContext context)
		{
		    IsDeserializing = false;
		    ChangeTracker.ChangeTrackingEnabled = true;
		}
		    
		protected virtual void ClearNavigationProperties()
		{
			Ressource = null;
		}

		#endregion
		
		#endregion
	
		private void FixupRessource(Ressource previousValue)
		{
			if (IsDeserializing)
			{
				return;
			}
	
			// The Contains checks keep the back collections free of duplicates.
			if (previousValue != null && previousValue.Mapping_DefOrderStep_Ressource.Contains(this))
			{
				previousValue.Mapping_DefOrderStep_Ressource.Remove(this);
			}
	
			if (Ressource != null)
			{
				if (!Ressource.Mapping_DefOrderStep_Ressource.Contains(this))
				{
					Ressource.Mapping_DefOrderStep_Ressource.Add(this);
				}
				// This goes through the ID_Ressource setter, which finds matching IDs and keeps
				// the link.
				ID_Ressource = Ressource.ID;
			} 
			
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				// Setting the link back to the stored original drops that entry. Example: A to B
				// records A; then B to A finds A stored and equal to the current value, so the
				// entry is removed.
				if (ChangeTracker.OriginalValues.ContainsKey("Ressource") && ChangeTracker.OriginalValues["Ressource"] == Ressource)
				{
					ChangeTracker.OriginalValues.Remove("Ressource");
				}
				else
				{
					ChangeTracker.RecordOriginalValue("Ressource", previousValue);
				}
				// An untracked resource that has just been linked is started, so its own later
				// edits are tracked too.
				if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
				{
					Ressource.StartTracking();
				}
			}
		}

	}
}
