/*
 * Links one Benutzer to one Benutzergruppe. Both key properties also act as foreign keys to those
 * two principals. The key setters log changes in PrimaryKeyChangeInfos and drop a principal
 * reference whose key no longer matches, except while deserializing. The navigation setters refuse
 * a principal with a different key on a tracked entity that is not Added, then call the Fixup
 * methods. Those keep the group's Zuordnung_Benutzer_Benutzergruppe collection in sync, copy the
 * principal's key into the foreign key, record the previous reference as an original value and
 * start tracking on the principal. Linking a Benutzer also subscribes HandleCascadeDelete, so
 * deleting that user marks this link deleted. Deleting the link itself clears both references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// The KnownType attributes let the serializer handle the Benutzer and Benutzergruppe instances
    /// carried in the navigation members. IsReference keeps the cycle between the link and the
    /// group's collection from recursing without end.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Benutzer))]
    [KnownType(typeof(Benutzergruppe))]
    public class Zuordnung_Benutzer_Benutzergruppe : IObjectWithChangeTracker, INotifyPropertyChanged, IBDEEntity, IPrimaryKeyUpdated
    {
        /// <summary>
        /// Starts with an empty key-change log and a UniqueKey whose entity set name matches the
        /// class name.
        /// </summary>
        public Zuordnung_Benutzer_Benutzergruppe()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new System.Data.Entity.Core.EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_Benutzer_Benutzergruppe";
        }

        #region Primitive Properties
    
        [DataMember]
        public System.Data.Entity.Core.EntityKey UniqueKey
        {
            get;
            set;
        }
    
        [DataMember]
        public short ID_Benutzer
        {
            get { return _iD_Benutzer; }
            set
            {
                if (_iD_Benutzer != value)
                {
                    // Logs the change like any key change: the first change stores the pre-change
                    // value as OriginalValue, and later changes only update NewValue. Nothing is
                    // logged while the entity is Added or tracking is off.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Benutzer"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Benutzer"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo { PropertyName = "ID_Benutzer", OriginalValue = _iD_Benutzer };
                            PrimaryKeyChangeInfos.Add("ID_Benutzer", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // During deserialization the reference and the key arrive separately from the
                    // stream, so they are not compared. Otherwise, with a Benutzer whose USERID is
                    // 3 attached, setting ID_Benutzer to 4 detaches the Benutzer before the key is
                    // stored, which runs FixupBenutzer and unhooks the cascade handler.
                    if (!IsDeserializing)
                    {
                        if (this.Benutzer != null && this.Benutzer.USERID != value)
                        {
                            this.Benutzer = null;
                        }
                    }
                    _iD_Benutzer = value;
                    OnPropertyChanged("ID_Benutzer");
                }
            }
        }
        private short _iD_Benutzer;
    
        [DataMember]
        public int ID_Benutzergruppe
        {
            get { return _iD_Benutzergruppe; }
            set
            {
                if (_iD_Benutzergruppe != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                        }
                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_Benutzergruppe"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_Benutzergruppe"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo { PropertyName = "ID_Benutzergruppe", OriginalValue = _iD_Benutzergruppe };
                            PrimaryKeyChangeInfos.Add("ID_Benutzergruppe", primaryKeyChangeInfo);
                        }
                        primaryKeyChangeInfo.NewValue = value;
                    }
                    // The group reference is dropped before the new key is stored. Setting it to
                    // null runs FixupBenutzergruppe, which removes this link from the old group's
                    // collection.
                    if (!IsDeserializing)
                    {
                        if (this.Benutzergruppe != null && this.Benutzergruppe.ID != value)
                        {
                            this.Benutzergruppe = null;
                        }
                    }
                    _iD_Benutzergruppe = value;
                    OnPropertyChanged("ID_Benutzergruppe");
                }
            }
        }
        private int _iD_Benutzergruppe;
    
        [DataMember]
        public Nullable<bool> Gruppenleiter
        {
            get { return _gruppenleiter; }
            set
            {
                if (_gruppenleiter != value)
                {
                    _gruppenleiter = value;
                    OnPropertyChanged("Gruppenleiter");
                }
            }
        }
        private Nullable<bool> _gruppenleiter;

        #endregion

        #region Navigation Properties
    
        [DataMember]
        public Benutzergruppe Benutzergruppe
        {
            get { return _benutzergruppe; }
            set
            {
                // Compares references rather than keys, so assigning a different instance with the
                // same ID still runs the fixup.
                if (!ReferenceEquals(_benutzergruppe, value))
                {
                    // A tracked link that is not Added may only receive a principal with its
                    // current key. With ID_Benutzergruppe 3, assigning a group with ID 4 throws,
                    // while a group with ID 3 is accepted. An Added link accepts either, and the
                    // fixup then rewrites the key.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (ID_Benutzergruppe != value.ID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _benutzergruppe;
                    _benutzergruppe = value;
                    // The field is set before the fixup runs, because FixupBenutzergruppe reads
                    // the new reference through the property and needs the old one as its
                    // argument.
                    FixupBenutzergruppe(previousValue);
                    OnNavigationPropertyChanged("Benutzergruppe");
                }
            }
        }
        private Benutzergruppe _benutzergruppe;
    
        [DataMember]
        public Benutzer Benutzer
        {
            get { return _benutzer; }
            set
            {
                if (!ReferenceEquals(_benutzer, value))
                {
                    // Same rule as for the group, checked against USERID.
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        if (ID_Benutzer != value.USERID)
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    var previousValue = _benutzer;
                    _benutzer = value;
                    FixupBenutzer(previousValue);
                    OnNavigationPropertyChanged("Benutzer");
                }
            }
        }
        private Benutzer _benutzer;

        #endregion

        #region Primary Key
    
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos
        {
            get;
            set;
        }

        #endregion
    
        #region ChangeTracking
    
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
    
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        /// <summary>
        /// Called from the linked Benutzer's tracker, because FixupBenutzer subscribes it. When
        /// that user is about to become Deleted, this link is marked deleted too.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
    
        /// <summary>
        /// Set only by the two serialization callbacks. The key setters and the fixups read it to
        /// skip cross-object work while members are still arriving.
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
    
        /// <summary>
        /// Both setters receive null, so no key check can throw. The group fixup removes this link
        /// from the group's collection, and the user fixup unsubscribes the cascade handler. The
        /// keys are left untouched, because the fixups only copy a key from a non-null reference.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Benutzergruppe = null;
            Benutzer = null;
        }

        #endregion

        #region Association Fixup
    
        private void FixupBenutzergruppe(Benutzergruppe previousValue)
        {
            if (IsDeserializing)
            {
                return;
            }
    
            // The link is removed from the old group's collection only if it is there, so repeated
            // fixups cannot fail on a missing item.
            if (previousValue != null && previousValue.Zuordnung_Benutzer_Benutzergruppe.Contains(this))
            {
                previousValue.Zuordnung_Benutzer_Benutzergruppe.Remove(this);
            }
    
            if (Benutzergruppe != null)
            {
                // The Contains check stops duplicate entries when the collection side has already
                // added this link.
                if (!Benutzergruppe.Zuordnung_Benutzer_Benutzergruppe.Contains(this))
                {
                    Benutzergruppe.Zuordnung_Benutzer_Benutzergruppe.Add(this);
                }
                // Copies the principal key through the property setter. If the key already
                // matches, the setter does nothing. If it differs, which the navigation setter
                // allows only when the link is Added or untracked, the key changes without
                // clearing the just-assigned group, because the IDs now match.
                ID_Benutzergruppe = Benutzergruppe.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // If the stored original is group A and the reference is set back to A, the stored
                // entry is removed, which undoes the earlier change. Any other change passes the
                // previous reference to the tracker.
                if (ChangeTracker.OriginalValues.ContainsKey("Benutzergruppe") && ChangeTracker.OriginalValues["Benutzergruppe"] == Benutzergruppe)
                {
                    ChangeTracker.OriginalValues.Remove("Benutzergruppe");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Benutzergruppe", previousValue);
                }
                // A newly linked group whose tracking is off gets tracking started, so later edits
                // on it are recorded as well.
                if (Benutzergruppe != null && !Benutzergruppe.ChangeTracker.ChangeTrackingEnabled)
                {
                    Benutzergruppe.StartTracking();
                }
            }
        }
    
        private void FixupBenutzer(Benutzer previousValue)
        {
            // The cascade subscription is moved before the deserialization check, so a link read
            // from the stream still follows its user's deletion.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }
    
            if (Benutzer != null)
            {
                Benutzer.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }
            // While deserializing, the stream already supplied ID_Benutzer and the original
            // values, so the key copy and tracking bookkeeping are skipped.
            if (IsDeserializing)
            {
                return;
            }
            if (Benutzer != null)
            {
                ID_Benutzer = Benutzer.USERID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Same bookkeeping as for the group: returning to the stored original reference
                // removes its entry, and any other change passes the previous user to the tracker.
                if (ChangeTracker.OriginalValues.ContainsKey("Benutzer") && ChangeTracker.OriginalValues["Benutzer"] == Benutzer)
                {
                    ChangeTracker.OriginalValues.Remove("Benutzer");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Benutzer", previousValue);
                }
                if (Benutzer != null && !Benutzer.ChangeTracker.ChangeTrackingEnabled)
                {
                    Benutzer.StartTracking();
                }
            }
        }

        #endregion

    }
}
