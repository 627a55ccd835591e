/*
 * Holds one history record of a Ressourcenaufbau as a self-tracking, serializable entity whose
 * scalar setters raise change notifications and, through OnPropertyChanged, move the ChangeTracker
 * to Modified. Changes of the ID key are also logged in PrimaryKeyChangeInfos for
 * IsPrimaryKeyUpdated. Foreign keys and navigation properties stay in step both ways: assigning
 * Ressourcenaufbau or AufbauStatus copies its ID into the matching key, and setting a key that no
 * longer matches drops the reference. IsDeserializing suppresses that syncing until
 * OnDeserializedMethod turns tracking on, and deleting the referenced Ressourcenaufbau cascades to
 * this record.
 */
using System;
using System.Data.Entity.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    [KnownType(typeof(Ressourcenaufbau))]
    [KnownType(typeof(AufbauStatus))]
    [DataContract(IsReference = true)]
    public class Aufbau_Historie : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
{
    public Aufbau_Historie()
    {
        // The dictionary starts empty, so IsPrimaryKeyUpdated is false for a new record until the
        // ID setter logs a change.
        this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
        this.UniqueKey = new EntityKey();
        this.UniqueKey.EntitySetName = "Aufbau_Historie";
    }
    [global::System.Runtime.Serialization.DataMember()]
    public global::System.Data.Entity.Core.EntityKey UniqueKey { get; set; }

    #region Primitive Properties
    [global::System.Runtime.Serialization.DataMember()]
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
                // Key changes are logged only for tracked entities that are not Added, since a new
                // row has no stored key to point back to.
                if ((this.ChangeTracker.ChangeTrackingEnabled) && (this.ChangeTracker.State != ObjectState.Added))
                {
                    if (this.PrimaryKeyChangeInfos == null)
                    {
                        this.PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                    }
                    PrimaryKeyChangeInfo changeInfo = null;
                    // The first change keeps the original key and later changes only update
                    // NewValue: setting ID 5 to 7 and then to 9 leaves OriginalValue 5 and
                    // NewValue 9. Setting it back to 5 keeps the entry, with NewValue 5, so
                    // IsPrimaryKeyUpdated still returns true.
                    if (this.PrimaryKeyChangeInfos.ContainsKey("ID"))
                    {
                        changeInfo = this.PrimaryKeyChangeInfos["ID"];
                    }
                    else
                    {
                        changeInfo = new PrimaryKeyChangeInfo();
                        changeInfo.PropertyName = "ID";
                        changeInfo.OriginalValue = _iD;
                        this.PrimaryKeyChangeInfos.Add("ID", changeInfo);
                    }
                    changeInfo.NewValue = value;
                }
                _iD = value;
                OnPropertyChanged("ID");
            }
        }
    }
    private int _iD;

    [global::System.Runtime.Serialization.DataMember()]
    public global::System.DateTime Zeitstempel
    {
        get
        {
            return _zeitstempel;
        }
        set
        {
            if (_zeitstempel != value)
            {
                _zeitstempel = value;
                OnPropertyChanged("Zeitstempel");
            }
        }
    }
    private global::System.DateTime _zeitstempel;

    [global::System.Runtime.Serialization.DataMember()]
    public int ID_Aufbau
    {
        get
        {
            return _iD_Aufbau;
        }
        set
        {
            if (_iD_Aufbau != value)
            {
                // The old key goes to the tracker before it is overwritten.
                ChangeTracker.RecordOriginalValue("ID_Aufbau", _iD_Aufbau);
                if (!IsDeserializing)
                {
                    // A loaded Ressourcenaufbau whose ID differs from the new key would contradict
                    // it, so the reference is dropped first. That setter then runs
                    // FixupRessourcenaufbau with a null current value, which leaves ID_Aufbau
                    // alone, so nothing recurses. When the fixup itself assigns the matching ID,
                    // the IDs are equal and the reference is kept.
                    if (this.Ressourcenaufbau != null && this.Ressourcenaufbau.ID != value)
                    {
                        this.Ressourcenaufbau = null;
                    }
                }
                _iD_Aufbau = value;
                OnPropertyChanged("ID_Aufbau");
            }
        }
    }
    private int _iD_Aufbau;

    [global::System.Runtime.Serialization.DataMember()]
    public int ID_Aufbau_Stamm
    {
        get
        {
            return _iD_Aufbau_Stamm;
        }
        set
        {
            if (_iD_Aufbau_Stamm != value)
            {
                _iD_Aufbau_Stamm = value;
                OnPropertyChanged("ID_Aufbau_Stamm");
            }
        }
    }
    private int _iD_Aufbau_Stamm;

    [global::System.Runtime.Serialization.DataMember()]
    public int Mitarbeiter
    {
        get
        {
            return _mitarbeiter;
        }
        set
        {
            if (_mitarbeiter != value)
            {
                _mitarbeiter = value;
                OnPropertyChanged("Mitarbeiter");
            }
        }
    }
    private int _mitarbeiter;

    [global::System.Runtime.Serialization.DataMember()]
    public int ID_AufbauStatus
    {
        get
        {
            return _iD_AufbauStatus;
        }
        set
        {
            if (_iD_AufbauStatus != value)
            {
                ChangeTracker.RecordOriginalValue("ID_AufbauStatus", _iD_AufbauStatus);
                // Skipped while deserializing, because the key and the reference may arrive in
                // either order and an early key would otherwise drop a reference that is still
                // valid.
                if (!IsDeserializing)
                {
                    if (this.AufbauStatus != null && this.AufbauStatus.ID != value)
                    {
                        this.AufbauStatus = null;
                    }
                }
                _iD_AufbauStatus = value;
                OnPropertyChanged("ID_AufbauStatus");
            }
        }
    }
    private int _iD_AufbauStatus;

    #endregion

    #region Navigation Properties

    [global::System.Runtime.Serialization.DataMember()]
    public Ressourcenaufbau Ressourcenaufbau
    {
        get
        {
            return _ressourcenaufbau;
        }
        set
        {
            // Reassigning the same instance does nothing, so no fixup or notification runs.
            if (!ReferenceEquals(_ressourcenaufbau, value))
            {
                var previousValue = _ressourcenaufbau;
                _ressourcenaufbau = value;
                // The fixup runs after the field is set, because it reads the new value through
                // the property and needs the old one only as an argument.
                FixupRessourcenaufbau(previousValue);
                OnNavigationPropertyChanged("Ressourcenaufbau");
            }
        }
    }
    private Ressourcenaufbau _ressourcenaufbau;

    [global::System.Runtime.Serialization.DataMember()]
    public AufbauStatus AufbauStatus
    {
        get
        {
            return _aufbauStatus;
        }
        set
        {
            if (!ReferenceEquals(_aufbauStatus, value))
            {
                var previousValue = _aufbauStatus;
                _aufbauStatus = value;
                FixupAufbauStatus(previousValue);
                OnNavigationPropertyChanged("AufbauStatus");
            }
        }
    }
    private AufbauStatus _aufbauStatus;

    #endregion
    /// <summary>
    /// The null check covers a dictionary replaced through the public setter.
    /// </summary>
    public bool IsPrimaryKeyUpdated()
    {
        return this.PrimaryKeyChangeInfos != null && this.PrimaryKeyChangeInfos.Count > 0;
    }

    [global::System.Runtime.Serialization.DataMember()]
    public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

    #region ChangeTracking
    protected virtual void OnPropertyChanged(String propertyName)
    {
        // Added and Deleted are kept, so editing a new or removed record does not turn it into an
        // update.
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
    /// Raises the event without changing the tracker state; a state change comes only from the key
    /// setter that the fixup calls.
    /// </summary>
    protected virtual void OnNavigationPropertyChanged(String propertyName)
    {
        if (_propertyChanged != null)
        {
            _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Handlers are reachable only through the INotifyPropertyChanged interface, and both raise
    /// methods use this private event.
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

    [global::System.Runtime.Serialization.DataMember()]
    public ObjectChangeTracker ChangeTracker
    {
        get
        {
            // The tracker is created on first read and wired to HandleObjectStateChanging at once,
            // so a record never has an unwired tracker.
            if (_changeTracker == null)
            {
                _changeTracker = new ObjectChangeTracker();
                _changeTracker.ObjectStateChanging += HandleObjectStateChanging;
            }
            return _changeTracker;
        }
        set
        {
            // Unsubscribing from the old tracker keeps a replaced tracker from still clearing this
            // record's references when it is deleted.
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
    private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
    {
        // Clearing both references on delete runs their fixups, which remove the cascade
        // subscription and record the old references.
        if (e.NewState == ObjectState.Deleted)
        {
            ClearNavigationProperties();
        }
    }

    /// <summary>
    /// Subscribed to the Ressourcenaufbau's tracker by FixupRessourcenaufbau, so marking that
    /// parent Deleted calls MarkAsDeleted on this record as well.
    /// </summary>
    internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
    {
        if (e.NewState == ObjectState.Deleted)
        {
            this.MarkAsDeleted();
        }
    }
    protected bool IsDeserializing { get; private set; }

    [global::System.Runtime.Serialization.OnDeserializing]
    public void OnDeserializingMethod(StreamingContext context)
    {
        // Stays true from the start of deserialization until OnDeserializedMethod, while the
        // setters skip key syncing and original-value recording.
        IsDeserializing = true;
    }

    [global::System.Runtime.Serialization.OnDeserialized]
    public void OnDeserializedMethod(StreamingContext context)
    {
        IsDeserializing = false;
        // Tracking is enabled only after every member has been read, so values applied during
        // deserialization are not counted as edits.
        ChangeTracker.ChangeTrackingEnabled = true;
    }

    protected virtual void ClearNavigationProperties()
    {
        this.Ressourcenaufbau = null;
        this.AufbauStatus = null;
    }

    private void FixupRessourcenaufbau(Ressourcenaufbau previousValue)
    {
        // The handler moves from the old parent to the new one, so only the currently referenced
        // Ressourcenaufbau can cascade a delete here.
        if (previousValue != null)
        {
            previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
        }
    
        if (this.Ressourcenaufbau != null)
        {
            this.Ressourcenaufbau.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
        }
        // The early return comes after the subscription, so a deserialized record still follows
        // its parent's deletion.
        if (IsDeserializing)
        {
            return;
        }
        if (this.Ressourcenaufbau != null)
        {
            this.ID_Aufbau = this.Ressourcenaufbau.ID;
        }
        if (this.ChangeTracker.ChangeTrackingEnabled)
        {
            // If the recorded original is the same instance as the current value, the reference
            // was set back and the original entry is removed; otherwise the reference being
            // replaced is recorded.
            if (this.ChangeTracker.OriginalValues.ContainsKey("Ressourcenaufbau")
                && (this.ChangeTracker.OriginalValues["Ressourcenaufbau"] == this.Ressourcenaufbau))
            {
                this.ChangeTracker.OriginalValues.Remove("Ressourcenaufbau");
            }
            else
            {
                this.ChangeTracker.RecordOriginalValue("Ressourcenaufbau", previousValue);
            }
            // StartTracking is called on the assigned Ressourcenaufbau when its tracking is off,
            // so a tracked record does not reference an untracked one.
            if (this.Ressourcenaufbau != null && !this.Ressourcenaufbau.ChangeTracker.ChangeTrackingEnabled)
            {
                this.Ressourcenaufbau.StartTracking();
            }
        }
    }

    private void FixupAufbauStatus(AufbauStatus previousValue)
    {
        // Unlike FixupRessourcenaufbau, this fixup returns before any event wiring, because no
        // cascade handler is attached to AufbauStatus.
        if (IsDeserializing)
        {
            return;
        }
        if (this.AufbauStatus != null)
        {
            this.ID_AufbauStatus = this.AufbauStatus.ID;
        }
        if (this.ChangeTracker.ChangeTrackingEnabled)
        {
            if (this.ChangeTracker.OriginalValues.ContainsKey("AufbauStatus")
                && (this.ChangeTracker.OriginalValues["AufbauStatus"] == this.AufbauStatus))
            {
                this.ChangeTracker.OriginalValues.Remove("AufbauStatus");
            }
            else
            {
                this.ChangeTracker.RecordOriginalValue("AufbauStatus", previousValue);
            }
            if (this.AufbauStatus != null && !this.AufbauStatus.ChangeTracker.ChangeTrackingEnabled)
            {
                this.AufbauStatus.StartTracking();
            }
        }
    }
    #endregion

}
}
