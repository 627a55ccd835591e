/*
 * Holds one row keyed by ID, with plain fields such as Artikelnummer, Anzahl and Uhrzeit. It also
 * has two links, to an ErgriffeneMaßnahme and an Instandhaltungsmaßnahme, and each link is
 * mirrored by a foreign key. Only ID is logged in PrimaryKeyChangeInfos. The foreign key setters
 * record their old value with the change tracker and unlink a parent whose ID no longer matches.
 * Setting either link runs its fixup method, which moves this object between the parents' back
 * collections, writes the parent ID into the foreign key and records the old link. Fixups are
 * skipped while deserializing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core;
using System.Linq;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared {
	/// <summary>
	/// The KnownType entries let the serializer accept both linked types in their members;
	/// IsReference keeps the cycles between this row and its parents' collections intact.
	/// </summary>
	[DataContract(IsReference=true)]
	[KnownType(typeof(ErgriffeneMaßnahme))]
	[KnownType(typeof(Instandhaltungsmaßnahme))]
	public class Zuordnung_Ersatzteil_Instandhaltungsmaßnahme: IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated {
	
		private int _iD;
	
		private string _artikelnummer;
	
		private int _iD_Instandhaltungsmaßnahme;
	
		private int _anzahl;
	
		private int _iD_ErgriffeneMaßnahme;
	
		private short _iD_Benutzer;
	
		private DateTime? _uhrzeit;
	
		private string _artikelname;
	
		private ErgriffeneMaßnahme _ergriffeneMaßnahme;
	
		private Instandhaltungsmaßnahme _instandhaltungsmaßnahme;
	
	
		/// <summary>
		/// The EntityKey gets only its entity set name here; no key values are filled in.
		/// </summary>
		public Zuordnung_Ersatzteil_Instandhaltungsmaßnahme()
		{
			PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
			UniqueKey = new EntityKey();
			UniqueKey.EntitySetName = "Zuordnung_Ersatzteil_Instandhaltungsmaßnahme";
		}
	
		[DataMember]	
		public EntityKey UniqueKey
		{
			get;
			set;
		}
	
		[DataMember]
		public int ID
		{
			get { return _iD; }
			set
			{
				if (_iD != value)
				{
					// Logged only while tracking is on and the state is not Added. ID 10, then 12,
					// then 15 leaves one entry with OriginalValue 10 and NewValue 15.
					if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added )
					{
						if(PrimaryKeyChangeInfos == null) {
						    PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
						}
						
						PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
						if(PrimaryKeyChangeInfos.ContainsKey("ID"))
						{
						    primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID"];
						}
						else
						{
							primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
							primaryKeyChangeInfo.PropertyName = "ID";
							primaryKeyChangeInfo.OriginalValue = _iD;
							PrimaryKeyChangeInfos.Add("ID", primaryKeyChangeInfo);
						}

						primaryKeyChangeInfo.NewValue = value;
					}
					_iD = value;
					OnPropertyChanged("ID");
				}
			}
		}
	
		[DataMember]
		public string Artikelnummer
		{
			get { return _artikelnummer; }
			set
			{
				// Strings compare by value, so assigning an equal string raises no event and
				// leaves the state alone.
				if (_artikelnummer != value)
				{
					
					_artikelnummer = value;
					OnPropertyChanged("Artikelnummer");
				}
			}
		}
	
		[DataMember]
		public int ID_Instandhaltungsmaßnahme
		{
			get { return _iD_Instandhaltungsmaßnahme; }
			set
			{
				if (_iD_Instandhaltungsmaßnahme != value)
				{
					// The old foreign key is handed to the change tracker on every real change. It
					// never goes into PrimaryKeyChangeInfos.
					ChangeTracker.RecordOriginalValue("ID_Instandhaltungsmaßnahme", _iD_Instandhaltungsmaßnahme);
					// The old parent is unlinked first, so its fixup removes this object from that
					// parent's collection. Example: the linked parent has ID 4 and the value set
					// is 9, so the link becomes null and then the field becomes 9.
					if (!IsDeserializing)
					{
						if (Instandhaltungsmaßnahme != null && Instandhaltungsmaßnahme.ID != value)
						{
							Instandhaltungsmaßnahme = null;
						}
					}
					_iD_Instandhaltungsmaßnahme = value;
					OnPropertyChanged("ID_Instandhaltungsmaßnahme");
				}
			}
		}
	
		[DataMember]
		public int Anzahl
		{
			get { return _anzahl; }
			set
			{
				if (_anzahl != value)
				{
					
					_anzahl = value;
					OnPropertyChanged("Anzahl");
				}
			}
		}
	
		[DataMember]
		public int ID_ErgriffeneMaßnahme
		{
			get { return _iD_ErgriffeneMaßnahme; }
			set
			{
				if (_iD_ErgriffeneMaßnahme != value)
				{
					// Same pattern as ID_Instandhaltungsmaßnahme, for the ErgriffeneMaßnahme link.
					ChangeTracker.RecordOriginalValue("ID_ErgriffeneMaßnahme", _iD_ErgriffeneMaßnahme);
					if (!IsDeserializing)
					{
						if (ErgriffeneMaßnahme != null && ErgriffeneMaßnahme.ID != value)
						{
							ErgriffeneMaßnahme = null;
						}
					}
					_iD_ErgriffeneMaßnahme = value;
					OnPropertyChanged("ID_ErgriffeneMaßnahme");
				}
			}
		}
	
		[DataMember]
		public short ID_Benutzer
		{
			get { return _iD_Benutzer; }
			set
			{
				if (_iD_Benutzer != value)
				{
					
					_iD_Benutzer = value;
					OnPropertyChanged("ID_Benutzer");
				}
			}
		}
	
		[DataMember]
		public DateTime? Uhrzeit
		{
			get { return _uhrzeit; }
			set
			{
				// Nullable comparison: null against a time counts as a change, two nulls do not.
				if (_uhrzeit != value)
				{
					
					_uhrzeit = value;
					OnPropertyChanged("Uhrzeit");
				}
			}
		}
	
		[DataMember]
		public string Artikelname
		{
			get { return _artikelname; }
			set
			{
				if (_artikelname != value)
				{
					
					_artikelname = value;
					OnPropertyChanged("Artikelname");
				}
			}
		}
	
	
		[DataMember]
		public ErgriffeneMaßnahme ErgriffeneMaßnahme
		{
			get { return _ergriffeneMaßnahme; }
			set
			{
				// No state check: either link can change in any state, and the fixup then updates
				// the matching foreign key.
				if (!ReferenceEquals(_ergriffeneMaßnahme, value))
				{
					var previousValue = _ergriffeneMaßnahme;
					_ergriffeneMaßnahme = value;
					FixupErgriffeneMaßnahme(previousValue);
					OnNavigationPropertyChanged("ErgriffeneMaßnahme");
				}
			}
		}
	
		[DataMember]
		public Instandhaltungsmaßnahme Instandhaltungsmaßnahme
		{
			get { return _instandhaltungsmaßnahme; }
			set
			{
				if (!ReferenceEquals(_instandhaltungsmaßnahme, value))
				{
					var previousValue = _instandhaltungsmaßnahme;
					_instandhaltungsmaßnahme = value;
					FixupInstandhaltungsmaßnahme(previousValue);
					OnNavigationPropertyChanged("Instandhaltungsmaßnahme");
				}
			}
		}
		
		/// <summary>
		/// Among this class's setters only ID adds entries, so changing only the foreign keys
		/// leaves this false.
		/// </summary>
		public Boolean IsPrimaryKeyUpdated()
		{
		    return (PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0) ;
		}
		
		[DataMember]
		public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
	
	
		/// <summary>
		/// Scalar changes make the entity Modified unless it is Added or Deleted.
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
		/// Link changes leave the state alone; the fixup methods record them as original values.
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
		
        private ObjectChangeTracker _changeTracker;
         
		/// <summary>
		/// Created on first read. The setter moves the HandleObjectStateChanging subscription to
		/// the new tracker.
		/// </summary>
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
		/// Going to Deleted clears both links, which removes this object from both parents'
		/// collections. The foreign key values stay as they were.
		/// </summary>
		void HandleObjectStateChanging(object sender,  ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }     
        }
		
		#endregion
	
	
		#region Extension Methods
		/// <summary>
		/// Set only by the two serialization callbacks; while true, fixups and the unlinking in the
		/// foreign key setters are skipped.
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
		    // Enabled when deserialization ends, so edits made after the object is read are
		    // tracked.
		    ChangeTracker.ChangeTrackingEnabled = true;
		}
		    
		protected virtual void ClearNavigationProperties()
		{
			ErgriffeneMaßnahme = null;
			Instandhaltungsmaßnahme = null;
		}

		#endregion
		
		#endregion
	
		private void FixupErgriffeneMaßnahme(ErgriffeneMaßnahme previousValue)
		{
			if (IsDeserializing)
			{
				return;
			}
	
			// The Contains checks keep each back collection free of duplicates.
			if (previousValue != null && previousValue.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Contains(this))
			{
				previousValue.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Remove(this);
			}
	
			if (ErgriffeneMaßnahme != null)
			{
				if (!ErgriffeneMaßnahme.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Contains(this))
				{
					ErgriffeneMaßnahme.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Add(this);
				}
				// This goes through the setter, which records the old foreign key and keeps the
				// link, since the IDs now match.
				ID_ErgriffeneMaßnahme = ErgriffeneMaßnahme.ID;
			} 
			
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				// Setting the link back to the stored original drops that entry. Example: X to Y
				// records X; then Y to X finds X stored and equal, so it is removed.
				if (ChangeTracker.OriginalValues.ContainsKey("ErgriffeneMaßnahme") && ChangeTracker.OriginalValues["ErgriffeneMaßnahme"] == ErgriffeneMaßnahme)
				{
					ChangeTracker.OriginalValues.Remove("ErgriffeneMaßnahme");
				}
				else
				{
					ChangeTracker.RecordOriginalValue("ErgriffeneMaßnahme", previousValue);
				}
				// A newly linked parent that is not yet tracked is started, so its edits are
				// tracked too.
				if (ErgriffeneMaßnahme != null && !ErgriffeneMaßnahme.ChangeTracker.ChangeTrackingEnabled)
				{
					ErgriffeneMaßnahme.StartTracking();
				}
			}
		}
	
		/// <summary>
		/// Keeps Instandhaltungsmaßnahme, its back collection and ID_Instandhaltungsmaßnahme
		/// consistent, using the same steps as FixupErgriffeneMaßnahme.
		/// </summary>
		private void FixupInstandhaltungsmaßnahme(Instandhaltungsmaßnahme previousValue)
		{
			if (IsDeserializing)
			{
				return;
			}
	
			if (previousValue != null && previousValue.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Contains(this))
			{
				previousValue.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Remove(this);
			}
	
			if (Instandhaltungsmaßnahme != null)
			{
				if (!Instandhaltungsmaßnahme.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Contains(this))
				{
					Instandhaltungsmaßnahme.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Add(this);
				}
				ID_Instandhaltungsmaßnahme = Instandhaltungsmaßnahme.ID;
			} 
			
			if (ChangeTracker.ChangeTrackingEnabled)
			{
				if (ChangeTracker.OriginalValues.ContainsKey("Instandhaltungsmaßnahme") && ChangeTracker.OriginalValues["Instandhaltungsmaßnahme"] == Instandhaltungsmaßnahme)
				{
					ChangeTracker.OriginalValues.Remove("Instandhaltungsmaßnahme");
				}
				else
				{
					ChangeTracker.RecordOriginalValue("Instandhaltungsmaßnahme", previousValue);
				}
				// Starts tracking on a newly linked, untracked parent.
				if (Instandhaltungsmaßnahme != null && !Instandhaltungsmaßnahme.ChangeTracker.ChangeTrackingEnabled)
				{
					Instandhaltungsmaßnahme.StartTracking();
				}
			}
		}

	}
}
