/*
 * Instandhaltungspruefung is a self-tracking entity sent through data contract serialization. Each
 * setter that changes a value calls OnPropertyChanged, which marks the ChangeTracker Modified
 * unless the entity is Added or Deleted, and then raises PropertyChanged. Changes to the ID key
 * are also logged in PrimaryKeyChangeInfos, keeping the first original value and the latest new
 * value, which IsPrimaryKeyUpdated reports. ID_Instandhaltungsauftrag hands its old value to the
 * tracker instead. The tracker is created on first use, and its ObjectStateChanging event is
 * rewired whenever it is replaced, so a move to Deleted reaches ClearNavigationProperties.
 * Tracking is switched on after deserialization finishes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

		namespace RENRILIO.Model.Shared
		{
		    /// <summary>
		    /// IsReference makes the serializer preserve object identity, so an instance referenced
		    /// twice round-trips as one object and not as two copies.
		    /// </summary>
		    [DataContract(IsReference = true)]
		    public class Instandhaltungspruefung: IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
		    {
		        #region Private Fields
        
        		/// <summary>
        		/// Each setter compares against these backing fields, so assigning an unchanged
        		/// value raises no notification and leaves the state alone.
        		/// </summary>
        		private int _iD;
        		private int _iD_Instandhaltungsauftrag;
        		private int? _iD_Benutzer;
        		private DateTime? _pruefdatum;
        		private bool? _pruefentscheid;
        
        		#endregion

        		#region Change Tracking
        		
        		[global::System.Runtime.Serialization.DataMemberAttribute()]
        		public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
        		
        		/// <summary>
        		/// The constructor guarantees a non-null change dictionary and a key named after
        		/// the entity set. Data contract deserialization does not run constructors, so
        		/// later code still checks for null.
        		/// </summary>
        		public Instandhaltungspruefung()
        		{
        		    this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        		    this.UniqueKey = new global::System.Data.Entity.Core.EntityKey();
        		    this.UniqueKey.EntitySetName = "Instandhaltungspruefung";
        		}
        
        		
        		#region Primitive Properties
        		
        		
        		[DataMember]
        		public int ID
        		{
        			get
        			{
        				return _iD;
        			}
        			set
        			{
        				if (_iD != value)
        				{
        					// A key change is logged only for an entity that is already tracked
        					// and not newly Added, because a new entity has no stored key to
        					// change.
        					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                            {
        					    // The dictionary can be null here if it was deserialized or
        					    // assigned as null.
        					    if (this.PrimaryKeyChangeInfos == null)
        					    {
        					        this.PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        					    }
        					    PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                                // Only the first change captures OriginalValue, and later changes
                                // overwrite only NewValue. For example, setting ID from 5 to 7 and
                                // then to 9 leaves OriginalValue 5 and NewValue 9.
                                if (PrimaryKeyChangeInfos.ContainsKey("ID"))
                                {
                                    primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
                                }
                                else
                                {
                                    primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                                    primaryKeyChangeInfo.PropertyName = "ID";
                                    primaryKeyChangeInfo.OriginalValue = _iD;
                                    this.PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
                                }
                                primaryKeyChangeInfo.NewValue = value;
                            }
                            // The field is updated and the notification is raised even when
                            // tracking is off; only the logging above depends on tracking.
                            _iD = value;
                            OnPropertyChanged("ID");
                        }
        			}
        		}
        		
        		
        		[DataMember]
        		public int ID_Instandhaltungsauftrag
        		{
        			get
        			{
        				return _iD_Instandhaltungsauftrag;
        			}
        			set
        			{
        				if (_iD_Instandhaltungsauftrag != value)
        				{
        				    // The old value goes to the tracker before it is overwritten, unlike
        				    // the other non-key properties, which only notify.
        				    ChangeTracker.RecordOriginalValue("ID_Instandhaltungsauftrag", _iD_Instandhaltungsauftrag);
        					_iD_Instandhaltungsauftrag = value;
        					OnPropertyChanged("ID_Instandhaltungsauftrag");
        				}
        			}
        		}
        		
        		
        		[DataMember]
        		public int? ID_Benutzer
        		{
        			get
        			{
        				return _iD_Benutzer;
        			}
        			set
        			{
        				// The lifted comparison treats null and null as equal, so a change between
        				// null and a value does count as a change.
        				if (_iD_Benutzer != value)
        				{
        					_iD_Benutzer = value;
        					OnPropertyChanged("ID_Benutzer");
        				}
        			}
        		}
        		
        		
        		[DataMember]
        		public System.DateTime? Pruefdatum
        		{
        			get
        			{
        				return _pruefdatum;
        			}
        			set
        			{
        				if (_pruefdatum != value)
        				{
        					_pruefdatum = value;
        					OnPropertyChanged("Pruefdatum");
        				}
        			}
        		}
        		
        		
        		[DataMember]
        		public Nullable<bool> Pruefentscheid
        		{
        			get
        			{
        				return _pruefentscheid;
        			}
        			set
        			{
        				if (_pruefentscheid != value)
        				{
        					_pruefentscheid = value;
        					OnPropertyChanged("Pruefentscheid");
        				}
        			}
        		}
        		

        		#endregion Primitive Properties
        		#region IPrimaryKeyUpdated Members

        		/// <summary>
        		/// This returns false both for a null dictionary and for an empty one, so a key
        		/// that was never changed reports no update.
        		/// </summary>
        		public bool IsPrimaryKeyUpdated()
        		{
        		    return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
        		}

        		[DataMember]
        		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos {get; set;}

        		#endregion IPrimaryKeyUpdated Members


        
        		protected virtual void OnPropertyChanged(String propertyName)
        		{
				    // Added and Deleted are kept so a new or removed entity is not downgraded to
				    // Modified. Reading ChangeTracker here creates a tracker if there is none.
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
        		/// Navigation changes notify listeners but, unlike OnPropertyChanged, never touch
        		/// the tracker state.
        		/// </summary>
        		protected virtual void OnNavigationPropertyChanged(String propertyName)
        		{
        		    if (_propertyChanged != null)
        		    {
        		        _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        		    }
        		}

                /// <summary>
                /// The event is implemented explicitly, so it is reachable only through an
                /// INotifyPropertyChanged reference, and it forwards to the private event.
                /// </summary>
                event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
                {
                    add { _propertyChanged += value; }
                    remove { _propertyChanged -= value; }
                }

        
        		private event PropertyChangedEventHandler _propertyChanged;
        		#endregion
        		#region ChangeTracking 
        		
        		#region ChangeTracker
        		
        		[DataMember]
        		public ObjectChangeTracker ChangeTracker
        		{
        			get 
        			{ 
        			    // The tracker is created on the first read and hooked at once, so state
        			    // changes always reach HandleObjectStateChanging.
        			    if (_changeTracker == null) 
        			    {
        				    _changeTracker = new ObjectChangeTracker();
        				    _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
        				}
        				return _changeTracker;
        			}
        			set
        			{
        			    // The old tracker is unhooked so it stops calling this entity. Null is
        			    // accepted, and the next read then creates a fresh tracker.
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
        		private ObjectChangeTracker _changeTracker;
        		
        		#endregion
        		
        		#region ObjectStateChanging
        		
        		private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        		{
					// Only a move to Deleted matters here; every other state change is ignored.
					if(e.NewState == ObjectState.Deleted)
					{
						ClearNavigationProperties();
					}				 
        		}
				
				#endregion
        		#endregion

        		protected bool IsDeserializing { get; private set; }
        		
        		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
        		public void OnDeserializingMethod(global::System.Runtime.Serialization.StreamingContext context)
                {
        		    IsDeserializing = true;
                }
        		
        		[global::System.Runtime.Serialization.OnDeserializedAttribute()]
        		public void OnDeserializedMethod(global::System.Runtime.Serialization.StreamingContext context)
                {
                    IsDeserializing = false;
        		    // Tracking is switched on only after every member has been set, so later ID
        		    // changes are logged in PrimaryKeyChangeInfos.
        		    ChangeTracker.ChangeTrackingEnabled = true;
                }
                
				/// <summary>
				/// This hook is called when the state moves to Deleted. It is empty here and
				/// virtual, so a derived class can clear its references.
				/// </summary>
				protected virtual void ClearNavigationProperties()
				{
				}
				
		    }
		}
