/*
 * Defines a user entity that tracks its own changes, is serialized as a data contract, and keeps
 * scalar foreign keys in step with the objects they point to. Scalar setters compare the old and
 * new value, and foreign-key and primary-key setters also record the original value before calling
 * OnPropertyChanged, which marks the tracker Modified unless the entity is Added or Deleted.
 * Reference setters store the new object, then call a Fixup method that copies its ID into the
 * matching key and records the previous reference. Key setters in turn drop a reference whose ID
 * no longer matches. While IsDeserializing is true these fixups are skipped, and tracking is
 * enabled once reading finishes.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RENRILIO.Model.Shared
{
/// <summary>
/// The KnownType attributes let the data contract serializer recognize the related entity types
/// that appear in the navigation properties and the collection.
/// </summary>
[KnownType(typeof(Spaltenkonfiguration))]
[KnownType(typeof(Abteilung))]
[KnownType(typeof(Kal_Modelle))]
[DataContract(IsReference = true)]
[KnownType(typeof(BREAKREASONGROUPS))]
public class Benutzer : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated, IValidation
{
    private short _uSERID;
    private string _userKey;
    private string _uSERNAME;
    private string _uSERFIRSTNAME;
    private Nullable<decimal> _stdSatz;
    private string _kostenstelle;
    private Nullable<short> _uSERGROUP;
    private Nullable<int> _bRGROUP;
    private Nullable<DateTime> _bRGROUPCHANGETIME;
    private Nullable<int> _rechte;
    private Nullable<int> _iD_Model;
    private short _abteilung;
    private Nullable<short> _unterabteilung;
    private string _laendervorwahlTel1;
    private string _vorwahlTel1;
    private string _rufnummerTel1;
    private string _laendervorwahlTel2;
    private string _vorwahlTel2;
    private string _rufnummerTel2;
    private string _mail;
    private string _passwort;
    private string _loginName;
    private Abteilung _abteilung1;
    private Abteilung _abteilung2;
    private BREAKREASONGROUPS _bREAKREASONGROUPS;
    private Kal_Modelle _kal_Modelle;
    /// <summary>
    /// Created lazily by the property getter with FixupSpaltenkonfiguration attached, so reading
    /// Spaltenkonfiguration never yields null.
    /// </summary>
    private TrackableCollection<Spaltenkonfiguration> _spaltenkonfiguration;
    /// <summary>
    /// Created lazily by the ChangeTracker getter, which also subscribes HandleObjectStateChanging
    /// to it.
    /// </summary>
    private ObjectChangeTracker _changeTracker;

    /// <summary>
    /// Starts with an empty primary-key change map and an EntityKey that carries only the entity
    /// set name; no key values are filled in here.
    /// </summary>
    public Benutzer()
    {
        PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
        UniqueKey = new EntityKey();
        UniqueKey.EntitySetName = "Benutzer";
    }

    [DataMember]
    public EntityKey UniqueKey { get; set; }

    #region Primitive Properties

    [DataMember]
    public short USERID
    {
        get { return _uSERID; }
        // A primary-key change is not passed to RecordOriginalValue but kept in
        // PrimaryKeyChangeInfos, and only while tracking is on and the state is not Added, so a
        // key changed on an Added entity leaves no entry.
        set
        {
            if (_uSERID != value)
            {
                if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                {
                    // The dictionary is a public, settable DataMember and may have been set to
                    // null from outside, so it is rebuilt before use.
                    if (PrimaryKeyChangeInfos == null)
                    {
                        PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                    }
                    PrimaryKeyChangeInfo info = null;
                    // The first change stores the original value, and later changes reuse that
                    // entry and only overwrite NewValue. Example: USERID changed from 5 to 7 and
                    // then to 9 leaves OriginalValue 5 and NewValue 9.
                    if (PrimaryKeyChangeInfos.ContainsKey("USERID"))
                    {
                        info = PrimaryKeyChangeInfos["USERID"];
                    }
                    else
                    {
                        info = new PrimaryKeyChangeInfo();
                        info.PropertyName = "USERID";
                        info.OriginalValue = _uSERID;
                        PrimaryKeyChangeInfos.Add("USERID", info);
                    }
                    info.NewValue = value;
                }
                _uSERID = value;
                OnPropertyChanged("USERID");
            }
        }
    }

    [DataMember]
    public string UserKey
    {
        get { return _userKey; }
        set
        {
            // Plain scalar setters like this one raise notification only when the value differs
            // and record no original value, so the tracker learns only that the entity is
            // Modified.
            if (_userKey != value)
            {
                _userKey = value;
                OnPropertyChanged("UserKey");
            }
        }
    }

    [DataMember]
    public string USERNAME
    {
        get { return _uSERNAME; }
        set
        {
            if (_uSERNAME != value)
            {
                _uSERNAME = value;
                OnPropertyChanged("USERNAME");
            }
        }
    }

    [DataMember]
    public string USERFIRSTNAME
    {
        get { return _uSERFIRSTNAME; }
        set
        {
            if (_uSERFIRSTNAME != value)
            {
                _uSERFIRSTNAME = value;
                OnPropertyChanged("USERFIRSTNAME");
            }
        }
    }

    [DataMember]
    public Nullable<decimal> StdSatz
    {
        get { return _stdSatz; }
        set
        {
            if (_stdSatz != value)
            {
                _stdSatz = value;
                OnPropertyChanged("StdSatz");
            }
        }
    }

    [DataMember]
    public string Kostenstelle
    {
        get { return _kostenstelle; }
        set
        {
            if (_kostenstelle != value)
            {
                _kostenstelle = value;
                OnPropertyChanged("Kostenstelle");
            }
        }
    }

    [DataMember]
    public Nullable<short> USERGROUP
    {
        get { return _uSERGROUP; }
        set
        {
            if (_uSERGROUP != value)
            {
                _uSERGROUP = value;
                OnPropertyChanged("USERGROUP");
            }
        }
    }

    [DataMember]
    public Nullable<int> BRGROUP
    {
        get { return _bRGROUP; }
        set
        {
            if (_bRGROUP != value)
            {
                ChangeTracker.RecordOriginalValue("BRGROUP", _bRGROUP);
                // During deserialization the key and the reference are filled independently, so
                // the reference is not cleared against a key that may not be read yet.
                if (!IsDeserializing)
                {
                    if (BREAKREASONGROUPS != null && BREAKREASONGROUPS.BRGROUP != value)
                    {
                        BREAKREASONGROUPS = null;
                    }
                }
                _bRGROUP = value;
                OnPropertyChanged("BRGROUP");
            }
        }
    }

    [DataMember]
    public Nullable<DateTime> BRGROUPCHANGETIME
    {
        get { return _bRGROUPCHANGETIME; }
        set
        {
            if (_bRGROUPCHANGETIME != value)
            {
                _bRGROUPCHANGETIME = value;
                OnPropertyChanged("BRGROUPCHANGETIME");
            }
        }
    }

    [DataMember]
    public Nullable<int> Rechte
    {
        get { return _rechte; }
        set
        {
            if (_rechte != value)
            {
                _rechte = value;
                OnPropertyChanged("Rechte");
            }
        }
    }

    [DataMember]
    public Nullable<int> ID_Model
    {
        get { return _iD_Model; }
        set
        {
            if (_iD_Model != value)
            {
                ChangeTracker.RecordOriginalValue("ID_Model", _iD_Model);
                if (!IsDeserializing)
                {
                    if (Kal_Modelle != null && Kal_Modelle.ID_Model != value)
                    {
                        Kal_Modelle = null;
                    }
                }
                _iD_Model = value;
                OnPropertyChanged("ID_Model");
            }
        }
    }

    [DataMember]
    public short Abteilung
    {
        get { return _abteilung; }
        set
        {
            if (_abteilung != value)
            {
                // Clearing Abteilung1 here does not re-enter this setter, because FixupAbteilung1
                // leaves the non-nullable Abteilung key untouched when the reference is null.
                ChangeTracker.RecordOriginalValue("Abteilung", _abteilung);
                if (!IsDeserializing)
                {
                    if (Abteilung1 != null && Abteilung1.ID != value)
                    {
                        Abteilung1 = null;
                    }
                }
                _abteilung = value;
                OnPropertyChanged("Abteilung");
            }
        }
    }

    [DataMember]
    public Nullable<short> Unterabteilung
    {
        get { return _unterabteilung; }
        set
        {
            if (_unterabteilung != value)
            {
                // Uses the second department reference, Abteilung2, as the object behind this key;
                // clearing it re-enters this setter through FixupAbteilung2 with null.
                ChangeTracker.RecordOriginalValue("Unterabteilung", _unterabteilung);
                if (!IsDeserializing)
                {
                    if (Abteilung2 != null && Abteilung2.ID != value)
                    {
                        Abteilung2 = null;
                    }
                }
                _unterabteilung = value;
                OnPropertyChanged("Unterabteilung");
            }
        }
    }

    [DataMember]
    public string LaendervorwahlTel1
    {
        get { return _laendervorwahlTel1; }
        set
        {
            if (_laendervorwahlTel1 != value)
            {
                _laendervorwahlTel1 = value;
                OnPropertyChanged("LaendervorwahlTel1");
            }
        }
    }

    [DataMember]
    public string VorwahlTel1
    {
        get { return _vorwahlTel1; }
        set
        {
            if (_vorwahlTel1 != value)
            {
                _vorwahlTel1 = value;
                OnPropertyChanged("VorwahlTel1");
            }
        }
    }

    [DataMember]
    public string RufnummerTel1
    {
        get { return _rufnummerTel1; }
        set
        {
            if (_rufnummerTel1 != value)
            {
                _rufnummerTel1 = value;
                OnPropertyChanged("RufnummerTel1");
            }
        }
    }

    [DataMember]
    public string LaendervorwahlTel2
    {
        get { return _laendervorwahlTel2; }
        set
        {
            if (_laendervorwahlTel2 != value)
            {
                _laendervorwahlTel2 = value;
                OnPropertyChanged("LaendervorwahlTel2");
            }
        }
    }

    [DataMember]
    public string VorwahlTel2
    {
        get { return _vorwahlTel2; }
        set
        {
            if (_vorwahlTel2 != value)
            {
                _vorwahlTel2 = value;
                OnPropertyChanged("VorwahlTel2");
            }
        }
    }

    [DataMember]
    public string RufnummerTel2
    {
        get { return _rufnummerTel2; }
        set
        {
            if (_rufnummerTel2 != value)
            {
                _rufnummerTel2 = value;
                OnPropertyChanged("RufnummerTel2");
            }
        }
    }

    [DataMember]
    public string Mail
    {
        get { return _mail; }
        set
        {
            if (_mail != value)
            {
                _mail = value;
                OnPropertyChanged("Mail");
            }
        }
    }

    [DataMember]
    public string Passwort
    {
        get { return _passwort; }
        set
        {
            if (_passwort != value)
            {
                _passwort = value;
                OnPropertyChanged("Passwort");
            }
        }
    }

    [DataMember]
    public string LoginName
    {
        get { return _loginName; }
        set
        {
            if (_loginName != value)
            {
                _loginName = value;
                OnPropertyChanged("LoginName");
            }
        }
    }

    #endregion

    #region Navigation Properties

    [DataMember]
    public Abteilung Abteilung1
    {
        get { return _abteilung1; }
        set
        {
            // Reference identity, not equality, decides whether anything changes. The field is
            // written before the fixup, so the fixup reads the new reference and receives the old
            // one as its argument.
            if (!ReferenceEquals(_abteilung1, value))
            {
                var previousValue = _abteilung1;
                _abteilung1 = value;
                FixupAbteilung1(previousValue);
                OnNavigationPropertyChanged("Abteilung1");
            }
        }
    }

    [DataMember]
    public Abteilung Abteilung2
    {
        get { return _abteilung2; }
        set
        {
            if (!ReferenceEquals(_abteilung2, value))
            {
                var previousValue = _abteilung2;
                _abteilung2 = value;
                FixupAbteilung2(previousValue);
                OnNavigationPropertyChanged("Abteilung2");
            }
        }
    }

    [DataMember]
    public BREAKREASONGROUPS BREAKREASONGROUPS
    {
        get { return _bREAKREASONGROUPS; }
        set
        {
            if (!ReferenceEquals(_bREAKREASONGROUPS, value))
            {
                var previousValue = _bREAKREASONGROUPS;
                _bREAKREASONGROUPS = value;
                FixupBREAKREASONGROUPS(previousValue);
                OnNavigationPropertyChanged("BREAKREASONGROUPS");
            }
        }
    }

    [DataMember]
    public Kal_Modelle Kal_Modelle
    {
        get { return _kal_Modelle; }
        set
        {
            if (!ReferenceEquals(_kal_Modelle, value))
            {
                var previousValue = _kal_Modelle;
                _kal_Modelle = value;
                FixupKal_Modelle(previousValue);
                OnNavigationPropertyChanged("Kal_Modelle");
            }
        }
    }

	[DataMember]
	public TrackableCollection<Spaltenkonfiguration> Spaltenkonfiguration
	{
		get
		{
            // Lazy creation also attaches the fixup handler, so items added to a freshly created
            // collection are linked back to this user.
            if (_spaltenkonfiguration == null)
            {
                _spaltenkonfiguration = new TrackableCollection<Spaltenkonfiguration>();
                _spaltenkonfiguration.CollectionChanged += FixupSpaltenkonfiguration;
            }
            return _spaltenkonfiguration;
        }
        set
        {
            // Replacing the whole collection is allowed only while tracking is off. The fixup
            // handler and each item's cascade-delete subscription are moved from the old
            // collection to the new one. Items in the new collection do not get Benutzer set here,
            // because assigning a collection raises no CollectionChanged.
            if (!object.ReferenceEquals(_spaltenkonfiguration, value))
            {
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    // The thrown message stays in the language of the surrounding user-facing
                    // texts.
                    throw new InvalidOperationException("FixupChangeTrackingCollection kann nicht festgelegt werden, wenn ChangeTracking aktiviert ist.");
                }

                if (_spaltenkonfiguration != null)
                {
                    _spaltenkonfiguration.CollectionChanged -= FixupSpaltenkonfiguration;
                    foreach (Spaltenkonfiguration item in _spaltenkonfiguration)
                    {
                        ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
                    }
                }
                _spaltenkonfiguration = value;
                if (_spaltenkonfiguration != null)
                {
                    _spaltenkonfiguration.CollectionChanged += FixupSpaltenkonfiguration;
                    foreach (Spaltenkonfiguration item in _spaltenkonfiguration)
                    {
                        ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
                    }
                }
                OnNavigationPropertyChanged("Spaltenkonfiguration");
            }
        }
    }

    #endregion
    
    /// <summary>
    /// Returns true once a primary-key setter has stored an entry, for example after USERID changed
    /// on a tracked entity that is not Added.
    /// </summary>
    public bool IsPrimaryKeyUpdated()
    {
        return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
    }
    [DataMember]
    public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

	#region ChangeTracking
    protected virtual void OnPropertyChanged(String propertyName)
    {
        // Added and Deleted are left as they are, so a pending insert or delete is not turned into
        // an update by a later property change.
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
    /// Navigation changes only notify; they reach the tracker through the Fixup methods and the key
    /// setters those methods call.
    /// </summary>
    protected virtual void OnNavigationPropertyChanged(String propertyName)
    {
        if (_propertyChanged != null)
        {
            _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// The event is implemented explicitly over a private backing event, so subscribers must go
    /// through the INotifyPropertyChanged interface.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add
        {
            _propertyChanged += value;
        }
        remove
        {
            _propertyChanged -= value;
        }
    }

    private event PropertyChangedEventHandler _propertyChanged;
    #endregion
	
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
        // The deletion handler is moved from the old tracker to the new one, so only the current
        // tracker clears navigation properties. Assigning null makes the getter create a fresh
        // tracker on next access.
        set 
        {
            if (_changeTracker != null)
            {
                _changeTracker.ObjectStateChanging -= HandleObjectStateChanging;
            }
            _changeTracker = value;
            if (_changeTracker != null) 
            {
                _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
            }
        }
    }

    private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
    {
        // When the entity is about to become Deleted, its references and collection are cleared,
        // and each fixup then unlinks the related entities.
        if (e.NewState == ObjectState.Deleted)
        {
            ClearNavigationProperties();
        }
    }

    /// <summary>
    /// Set only by the serializer callbacks below. Setters and fixups read it so that fields being
    /// filled do not clear or overwrite each other.
    /// </summary>
    protected bool IsDeserializing { get; private set; }
    
    [OnDeserializing()]
    public void OnDeserializingMethod(StreamingContext context)
    {
        IsDeserializing = true;
    }
    
    [OnDeserialized()]
    public void OnDeserializedMethod(StreamingContext context)
    {
        IsDeserializing = false;
        // Tracking is switched on only after the whole object is read, so values written by
        // deserialization are not recorded as changes.
        ChangeTracker.ChangeTrackingEnabled = true;
    }
    
    /// <summary>
    /// Setting each reference to null runs its fixup. That nulls the nullable keys Unterabteilung,
    /// BRGROUP and ID_Model, but leaves the short Abteilung key as it was. Spaltenkonfiguration is
    /// read through its getter, so Clear works even if no collection existed yet.
    /// </summary>
    protected virtual void ClearNavigationProperties() 
    {
		Abteilung1 = null;
		Abteilung2 = null;
		BREAKREASONGROUPS = null;
		Kal_Modelle = null;
		Spaltenkonfiguration.Clear();
	}

    #endregion

    #region Association Fixup

    /// <summary>
    /// Copies the department ID into Abteilung when a reference is set; a null reference keeps the
    /// old key, since the key cannot hold null. With tracking on, returning to the recorded
    /// original removes its entry, otherwise previousValue is recorded. Example: original A, set B,
    /// records A; set A again, the entry for A is found and removed, so the reference counts as
    /// unchanged.
    /// </summary>
    private void FixupAbteilung1(Abteilung previousValue)
    {
        if (IsDeserializing)
        {
            return;
        }

		if (Abteilung1 != null)
        {
			this.Abteilung = Abteilung1.ID;
		}
        
        if (ChangeTracker.ChangeTrackingEnabled)
        {
			if (ChangeTracker.OriginalValues.ContainsKey("Abteilung1") && (ChangeTracker.OriginalValues["Abteilung1"] == Abteilung1))
			{
				ChangeTracker.OriginalValues.Remove("Abteilung1");
			}
			else
			{
				ChangeTracker.RecordOriginalValue("Abteilung1", previousValue);
			}
        	// A newly assigned reference that is not yet tracked is started, so both ends of the
        	// association record their changes.
        	if (Abteilung1 != null && !Abteilung1.ChangeTracker.ChangeTrackingEnabled)
			{
				((IObjectWithChangeTracker)Abteilung1).StartTracking();
			}
        }
    }

    /// <summary>
    /// skipKeys would keep Unterabteilung when the reference is cleared; the Abteilung2 setter
    /// never passes it, so clearing always nulls the key.
    /// </summary>
    private void FixupAbteilung2(Abteilung previousValue, bool skipKeys = false)
    {
        if (IsDeserializing)
        {
            return;
        }

		if (Abteilung2 != null)
        {
			this.Unterabteilung = Abteilung2.ID;
		}
		else if (!skipKeys)
        {
			this.Unterabteilung = null;
		}
        
        if (ChangeTracker.ChangeTrackingEnabled)
        {
			if (ChangeTracker.OriginalValues.ContainsKey("Abteilung2") && (ChangeTracker.OriginalValues["Abteilung2"] == Abteilung2))
			{
				ChangeTracker.OriginalValues.Remove("Abteilung2");
			}
			else
			{
				ChangeTracker.RecordOriginalValue("Abteilung2", previousValue);
			}
        	if (Abteilung2 != null && !Abteilung2.ChangeTracker.ChangeTrackingEnabled)
			{
				((IObjectWithChangeTracker)Abteilung2).StartTracking();
			}
        }
    }

    /// <summary>
    /// Same steps as FixupAbteilung2, applied to the break-reason group and the BRGROUP key;
    /// setting BRGROUP here re-enters its setter, which does not clear the reference again because
    /// the IDs now match.
    /// </summary>
    private void FixupBREAKREASONGROUPS(BREAKREASONGROUPS previousValue, bool skipKeys = false)
    {
        if (IsDeserializing)
        {
            return;
        }

		if (BREAKREASONGROUPS != null)
        {
			this.BRGROUP = BREAKREASONGROUPS.BRGROUP;
		}
		else if (!skipKeys)
        {
			this.BRGROUP = null;
		}
        
        if (ChangeTracker.ChangeTrackingEnabled)
        {
			if (ChangeTracker.OriginalValues.ContainsKey("BREAKREASONGROUPS") && (ChangeTracker.OriginalValues["BREAKREASONGROUPS"] == BREAKREASONGROUPS))
			{
				ChangeTracker.OriginalValues.Remove("BREAKREASONGROUPS");
			}
			else
			{
				ChangeTracker.RecordOriginalValue("BREAKREASONGROUPS", previousValue);
			}
        	if (BREAKREASONGROUPS != null && !BREAKREASONGROUPS.ChangeTracker.ChangeTrackingEnabled)
			{
				((IObjectWithChangeTracker)BREAKREASONGROUPS).StartTracking();
			}
        }
    }

    /// <summary>
    /// Same steps for the working-time model. When a reference is set, ID_Model takes its ID; the
    /// ID_Model setter then keeps the reference, since Kal_Modelle.ID_Model equals the new value.
    /// </summary>
    private void FixupKal_Modelle(Kal_Modelle previousValue, bool skipKeys = false)
    {
        if (IsDeserializing)
        {
            return;
        }

		if (Kal_Modelle != null)
        {
			this.ID_Model = Kal_Modelle.ID_Model;
		}
		else if (!skipKeys)
        {
			this.ID_Model = null;
		}
        
        if (ChangeTracker.ChangeTrackingEnabled)
        {
			if (ChangeTracker.OriginalValues.ContainsKey("Kal_Modelle") && (ChangeTracker.OriginalValues["Kal_Modelle"] == Kal_Modelle))
			{
				ChangeTracker.OriginalValues.Remove("Kal_Modelle");
			}
			else
			{
				ChangeTracker.RecordOriginalValue("Kal_Modelle", previousValue);
			}
        	if (Kal_Modelle != null && !Kal_Modelle.ChangeTracker.ChangeTrackingEnabled)
			{
				((IObjectWithChangeTracker)Kal_Modelle).StartTracking();
			}
        }
    }


    /// <summary>
    /// New items get this user as Benutzer, are brought under tracking and logged as additions.
    /// They also subscribe to this tracker's state changes, so deleting the user reaches them
    /// through HandleCascadeDelete.
    /// </summary>
    private void FixupSpaltenkonfiguration(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (IsDeserializing)
        {
            return;
        }

        if (e.NewItems != null)
        {
            foreach (Spaltenkonfiguration item in e.NewItems)
            {
                item.Benutzer = this;
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    if (!item.ChangeTracker.ChangeTrackingEnabled)
                    {
                        ((IObjectWithChangeTracker)item).StartTracking();
                    }
                    ChangeTracker.RecordAdditionToCollectionProperties("Spaltenkonfiguration", item);
                }
                ChangeTracker.ObjectStateChanging += item.HandleCascadeDelete;
            }
        }

        if (e.OldItems != null)
        {
            foreach (Spaltenkonfiguration item in e.OldItems)
            {
                // A removed item loses its Benutzer only if it still points here, so an item
                // already moved to another user keeps that user.
                if (ReferenceEquals(item.Benutzer, this))
                {
                    item.Benutzer = null;
                }
                if (ChangeTracker.ChangeTrackingEnabled)
                {
                    ChangeTracker.RecordRemovalFromCollectionProperties("Spaltenkonfiguration", item);
                }
                // Unsubscribing matches the subscription made when the item was added, so a
                // removed item no longer reacts when this user is deleted.
                ChangeTracker.ObjectStateChanging -= item.HandleCascadeDelete;
            }
        }
    }

    #endregion
	
	/// <summary>
	/// Every check runs, even after one fails, so one result can carry several error codes from
	/// B001 to B005 in the order checked.
	/// </summary>
	public ValidationResult Validate()
	{
		var _result = new ValidationResult();

		if (string.IsNullOrEmpty(this.UserKey))
		{
			_result.IsValidated = false;
			_result.ValidationMessages.Add(new ValidationError("B001", "Benutzernummer ist ungültig!"));
		}

		if (string.IsNullOrEmpty(this.USERNAME))
		{
			_result.IsValidated = false;
			_result.ValidationMessages.Add(new ValidationError("B002", "Name ist ungültig!"));
		}

		if (string.IsNullOrEmpty(this.Abteilung.ToString()))
		{
			_result.IsValidated = false;
			_result.ValidationMessages.Add(new ValidationError("B003", "Abteilung ist ungültig!"));
		}
        // A null Nullable<int> formats as an empty string, so a missing working-time model counts
        // as invalid; the BRGROUP check below works the same way.
        if (string.IsNullOrEmpty(ID_Model.ToString()))
        {
            _result.IsValidated = false;
            _result.ValidationMessages.Add(new ValidationError("B004", "Arbeitszeitmodell ist ungültig!"));
        }
        if (string.IsNullOrEmpty(BRGROUP.ToString()))
        {
            _result.IsValidated = false;
            _result.ValidationMessages.Add(new ValidationError("B005", "Unterbrechungsgrundgruppe ist ungültig!"));
        }
		return _result;
	}
}
}
