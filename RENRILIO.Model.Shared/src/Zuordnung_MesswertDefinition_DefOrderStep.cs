/*
 * A self-tracking, data-contract-serializable entity that links a MesswertDefinition and a
 * MesswertGruppe to a PartNum/OrderStep/CallNum combination, with an optional reference unit,
 * reference type and numeric values. The key setters keep the first original value and the latest
 * new value in PrimaryKeyChangeInfos. The foreign-key setters detach a navigation object whose ID
 * no longer matches. The navigation setters run Fixup methods that copy the related ID into the
 * foreign key, record the original navigation value and start tracking the related object.
 * OnPropertyChanged moves the ObjectChangeTracker to Modified. The deserialization callbacks hold
 * back all fixup until the graph is complete and then switch tracking on.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference makes the serializer keep object identity, so shared or cyclic references
    /// between this entity and its related objects survive a round trip. The KnownType entries
    /// cover the types that its navigation members can hold.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof (Einheit))]
    [KnownType(typeof (MesswertTyp))]
    [KnownType(typeof (MesswertDefinition))]
    [KnownType(typeof (MesswertGruppe))]
    public class Zuordnung_MesswertDefinition_DefOrderStep : IObjectWithChangeTracker, INotifyPropertyChanged,
                                                             IBDEEntity, IPrimaryKeyUpdated, IValidation
    {
        #region Constructor

        /// <summary>
        /// The key-change dictionary starts empty, so IsPrimaryKeyUpdated returns false for a fresh
        /// instance. UniqueKey gets only its entity set name here and no key values.
        /// </summary>
        public Zuordnung_MesswertDefinition_DefOrderStep()
        {
            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Zuordnung_MesswertDefinition_DefOrderStep";
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// Serialized together with the entity. This class sets only EntitySetName on it.
        /// </summary>
        [DataMember]
        public EntityKey UniqueKey { get; set; }

        /// <summary>
        /// Handled as a key member: its changes go to PrimaryKeyChangeInfos instead of
        /// ChangeTracker.RecordOriginalValue.
        /// </summary>
        [DataMember]
        public int ID_MesswertDefinition
        {
            get { return _iD_MesswertDefinition; }
            set
            {
                // Record PrimaryKeyChangeInfos (if PrimaryKey value different from original value)
                if (_iD_MesswertDefinition != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        // DataContractSerializer does not run constructors, and the dictionary has
                        // a public setter, so it can be null after deserialization or assignment.
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        // Only the first change creates an entry, so OriginalValue stays the value
                        // from before any edit. For example, 5 -> 7 -> 9 gives OriginalValue 5 and
                        // NewValue 9. Going back to 5 leaves the entry in place with NewValue 5.
                        if (PrimaryKeyChangeInfos.ContainsKey("ID_MesswertDefinition"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_MesswertDefinition"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_MesswertDefinition";
                            primaryKeyChangeInfo.OriginalValue = _iD_MesswertDefinition;
                            PrimaryKeyChangeInfos.Add("ID_MesswertDefinition", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
                    }

                    // During deserialization members arrive in no fixed order, so the navigation
                    // object is not compared against a half-read key.
                    if (!IsDeserializing)
                    {
                        // Setting the navigation to null runs its setter and
                        // FixupMesswertDefinition, which drops the cascade-delete subscription.
                        // With a null value it does not touch this key again.
                        if (MesswertDefinition != null && MesswertDefinition.ID != value)
                        {
                            MesswertDefinition = null;
                        }
                    }

                    _iD_MesswertDefinition = value;
                    OnPropertyChanged("ID_MesswertDefinition");
                }
            }
        }

        /// <summary>
        /// String key member with the same PrimaryKeyChangeInfos bookkeeping as
        /// ID_MesswertDefinition. No navigation object depends on it. The != comparison is by
        /// string value, so assigning an equal string instance does nothing.
        /// </summary>
        [DataMember]
        public string PartNum
        {
            get { return _partNum; }
            set
            {
                // Record PrimaryKeyChangeInfos (if PrimaryKey value different from original value)
                if (_partNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("PartNum"))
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

        /// <summary>
        /// Short key member tracked through PrimaryKeyChangeInfos. It has no navigation
        /// counterpart.
        /// </summary>
        [DataMember]
        public short OrderStep
        {
            get { return _orderStep; }
            set
            {
                // Record PrimaryKeyChangeInfos (if PrimaryKey value different from original value)
                if (_orderStep != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("OrderStep"))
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

        /// <summary>
        /// Short key member tracked in the same way as OrderStep.
        /// </summary>
        [DataMember]
        public short CallNum
        {
            get { return _callNum; }
            set
            {
                // Record PrimaryKeyChangeInfos (if PrimaryKey value different from original value)
                if (_callNum != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("CallNum"))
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

        /// <summary>
        /// Key member that is also the foreign key to MesswertGruppe. The setter combines the
        /// key-change record with detaching a mismatched MesswertGruppe, in the same way as
        /// ID_MesswertDefinition.
        /// </summary>
        [DataMember]
        public int ID_MesswertGruppe
        {
            get { return _iD_MesswertGruppe; }
            set
            {
                // Record PrimaryKeyChangeInfos (if PrimaryKey value different from original value)
                if (_iD_MesswertGruppe != value)
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                    {
                        if (PrimaryKeyChangeInfos == null)
                        {
                            PrimaryKeyChangeInfos = new System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo>();
                        }

                        PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                        if (PrimaryKeyChangeInfos.ContainsKey("ID_MesswertGruppe"))
                        {
                            primaryKeyChangeInfo = PrimaryKeyChangeInfos["ID_MesswertGruppe"];
                        }
                        else
                        {
                            primaryKeyChangeInfo = new PrimaryKeyChangeInfo();
                            primaryKeyChangeInfo.PropertyName = "ID_MesswertGruppe";
                            primaryKeyChangeInfo.OriginalValue = _iD_MesswertGruppe;
                            PrimaryKeyChangeInfos.Add("ID_MesswertGruppe", primaryKeyChangeInfo);
                        }

                        primaryKeyChangeInfo.NewValue = value;
                    }

                    if (!IsDeserializing)
                    {
                        if (MesswertGruppe != null && MesswertGruppe.ID != value)
                        {
                            MesswertGruppe = null;
                        }
                    }

                    _iD_MesswertGruppe = value;
                    OnPropertyChanged("ID_MesswertGruppe");
                }
            }
        }

        /// <summary>
        /// Optional foreign key that is not part of the key, so its old value goes through
        /// ChangeTracker.RecordOriginalValue. Comparing a nullable to a non-null ID is true when
        /// the value is null, so setting null detaches any loaded Einheit.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_ReferenzEinheit
        {
            get { return _iD_ReferenzEinheit; }
            set
            {
                if (_iD_ReferenzEinheit != value)
                {
                    // This line is reached only when the value really changes, so an unchanged
                    // assignment leaves no record.
                    ChangeTracker.RecordOriginalValue("ID_ReferenzEinheit", _iD_ReferenzEinheit);
                    if (!IsDeserializing)
                    {
                        if (Einheit != null && Einheit.ID != value)
                        {
                            Einheit = null;
                        }
                    }

                    _iD_ReferenzEinheit = value;
                    OnPropertyChanged("ID_ReferenzEinheit");
                }
            }
        }

        /// <summary>
        /// Optional foreign key to MesswertTyp, handled like ID_ReferenzEinheit: the original value
        /// is recorded, and a MesswertTyp with a different ID, or any MesswertTyp when the value is
        /// set to null, is detached.
        /// </summary>
        [DataMember]
        public Nullable<int> ID_ReferenzTyp
        {
            get { return _iD_ReferenzTyp; }
            set
            {
                if (_iD_ReferenzTyp != value)
                {
                    ChangeTracker.RecordOriginalValue("ID_ReferenzTyp", _iD_ReferenzTyp);
                    if (!IsDeserializing)
                    {
                        if (MesswertTyp != null && MesswertTyp.ID != value)
                        {
                            MesswertTyp = null;
                        }
                    }

                    _iD_ReferenzTyp = value;
                    OnPropertyChanged("ID_ReferenzTyp");
                }
            }
        }

        /// <summary>
        /// Plain value without original-value recording. A change only raises the notification,
        /// which also moves the tracker state to Modified through OnPropertyChanged.
        /// </summary>
        [DataMember]
        public Nullable<double> VorgabeWert
        {
            get { return _vorgabeWert; }
            set
            {
                if (_vorgabeWert != value)
                {
                    _vorgabeWert = value;
                    OnPropertyChanged("VorgabeWert");
                }
            }
        }

        /// <summary>
        /// Plain nullable value, handled like VorgabeWert.
        /// </summary>
        [DataMember]
        public Nullable<double> ReferenzWert
        {
            get { return _referenzWert; }
            set
            {
                if (_referenzWert != value)
                {
                    _referenzWert = value;
                    OnPropertyChanged("ReferenzWert");
                }
            }
        }

        /// <summary>
        /// Plain nullable flag, handled like VorgabeWert.
        /// </summary>
        [DataMember]
        public Nullable<bool> Nutze_ReferenzWert
        {
            get { return _nutze_ReferenzWert; }
            set
            {
                if (_nutze_ReferenzWert != value)
                {
                    _nutze_ReferenzWert = value;
                    OnPropertyChanged("Nutze_ReferenzWert");
                }
            }
        }

        #endregion

        #region Navigation Properties

        /// <summary>
        /// The field is assigned before FixupEinheit runs, because the fixup reads the new Einheit
        /// through the property. The fixup writes Einheit.ID into ID_ReferenzEinheit, and that
        /// foreign-key setter is what marks the entity Modified. OnNavigationPropertyChanged itself
        /// leaves the state alone.
        /// </summary>
        [DataMember]
        public Einheit Einheit
        {
            get { return _einheit; }
            set
            {
                if (!ReferenceEquals(_einheit, value))
                {
                    var previousValue = _einheit;
                    _einheit = value;
                    FixupEinheit(previousValue);
                    OnNavigationPropertyChanged("Einheit");
                }
            }
        }

        /// <summary>
        /// The guard applies only to a tracked entity that is not Added and only to a non-null
        /// value. For example, an Unchanged entity with ID_MesswertDefinition 5 accepts a
        /// definition with ID 5 and throws for ID 7. Null is accepted, which
        /// ClearNavigationProperties depends on.
        /// </summary>
        [DataMember]
        public MesswertDefinition MesswertDefinition
        {
            get { return _messwertDefinition; }
            set
            {
                if (!ReferenceEquals(_messwertDefinition, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a primary key that is the same value as the dependent's foreign key.
                        if (ID_MesswertDefinition != value.ID)
                        {
                            throw new InvalidOperationException(
                                "Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }

                    var previousValue = _messwertDefinition;
                    _messwertDefinition = value;
                    FixupMesswertDefinition(previousValue);
                    OnNavigationPropertyChanged("MesswertDefinition");
                }
            }
        }

        /// <summary>
        /// Same identifying-relationship guard as MesswertDefinition, checked against
        /// ID_MesswertGruppe before FixupMesswertGruppe moves the cascade-delete subscription.
        /// </summary>
        [DataMember]
        public MesswertGruppe MesswertGruppe
        {
            get { return _messwertGruppe; }
            set
            {
                if (!ReferenceEquals(_messwertGruppe, value))
                {
                    if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added && value != null)
                    {
                        // This the dependent end of an identifying relationship, so the principal end cannot be changed if it is already set,
                        // otherwise it can only be set to an entity with a primary key that is the same value as the dependent's foreign key.
                        if (ID_MesswertGruppe != value.ID)
                        {
                            throw new InvalidOperationException(
                                "Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }

                    var previousValue = _messwertGruppe;
                    _messwertGruppe = value;
                    FixupMesswertGruppe(previousValue);
                    OnNavigationPropertyChanged("MesswertGruppe");
                }
            }
        }

        /// <summary>
        /// Optional navigation without a guard. FixupMesswertTyp keeps ID_ReferenzTyp in line with
        /// it.
        /// </summary>
        [DataMember]
        public MesswertTyp MesswertTyp
        {
            get { return _messwertTyp; }
            set
            {
                if (!ReferenceEquals(_messwertTyp, value))
                {
                    var previousValue = _messwertTyp;
                    _messwertTyp = value;
                    FixupMesswertTyp(previousValue);
                    OnNavigationPropertyChanged("MesswertTyp");
                }
            }
        }

        #endregion

        #region Primary Key

        ///<summary> 
        /// Checks whether any keys are updated 
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            // Returns true as soon as any key setter has created an entry, even if the key was
            // later set back to its original value.
            return ((PrimaryKeyChangeInfos != null) && (PrimaryKeyChangeInfos.Count > 0));
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #endregion

        #region ChangeTracking

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Added and Deleted states are kept as they are, so a new or deleted entity is not turned
        /// into Modified. Every other state is set to Modified before listeners are notified.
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
        /// Navigation changes only notify listeners. Any state change comes from the foreign-key
        /// setter called inside the fixup.
        /// </summary>
        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Implemented explicitly, so handlers can be attached only through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        #endregion

        /// <summary>
        /// The getter creates a tracker lazily and attaches HandleObjectStateChanging to it. The
        /// setter moves that handler from the old tracker to the new one, so a tracker supplied by
        /// deserialization still clears the navigations on delete.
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
        /// On a move to Deleted, the navigations are cleared. Their fixups unsubscribe the
        /// cascade-delete handlers and null the optional foreign keys.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();
            }
        }

        // This entity type is the dependent end in at least one association that performs cascade deletes.
        // This event handler will process notifications that occur when the principal end is deleted.
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            // FixupMesswertDefinition and FixupMesswertGruppe subscribe this handler, so deleting
            // either related object marks this entity deleted too.
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks. The setters and
        /// Fixup methods read it to skip cross-member adjustments.
        /// </summary>
        protected bool IsDeserializing { get; private set; }

        /// <summary>
        /// Set before any member is read, so setters called by the serializer do not clear
        /// navigations or copy IDs.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        /// <summary>
        /// After the whole graph is read, fixup is allowed again and tracking is switched on, so an
        /// entity received through serialization records later edits.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            IsDeserializing = false;
            ChangeTracker.ChangeTrackingEnabled = true;
        }

        /// <summary>
        /// Each assignment goes through the property setter, so the matching fixup runs. The
        /// required keys ID_MesswertDefinition and ID_MesswertGruppe keep their values, because
        /// those fixups copy an ID only from a non-null navigation.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Einheit = null;
            MesswertDefinition = null;
            MesswertGruppe = null;
            MesswertTyp = null;
        }

        /// <summary>
        /// Copies the key of the new Einheit into ID_ReferenzEinheit, or nulls it unless skipKeys
        /// is true. That FK setter then finds Einheit.ID equal to the value, so it does not clear
        /// Einheit again and no loop occurs.
        /// </summary>
        private void FixupEinheit(Einheit previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (Einheit != null)
            {
                ID_ReferenzEinheit = Einheit.ID;
            }
            else if (!skipKeys)
            {
                ID_ReferenzEinheit = null;
            }

            // If the new Einheit is the same object as the stored original, the entry is removed
            // because the relationship is back to its original state. Otherwise previousValue is
            // passed to RecordOriginalValue. A newly attached Einheit that is not yet tracked gets
            // StartTracking.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("Einheit")
                    && (ChangeTracker.OriginalValues["Einheit"] == Einheit))
                {
                    ChangeTracker.OriginalValues.Remove("Einheit");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Einheit", previousValue);
                }
                if (Einheit != null && !Einheit.ChangeTracker.ChangeTrackingEnabled)
                {
                    Einheit.StartTracking();
                }
            }
        }

        /// <summary>
        /// Moves the cascade-delete subscription from the old definition to the new one. This
        /// happens before the IsDeserializing check, so deserialized graphs are wired as well.
        /// </summary>
        private void FixupMesswertDefinition(MesswertDefinition previousValue)
        {
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }

            if (MesswertDefinition != null)
            {
                MesswertDefinition.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            if (IsDeserializing)
            {
                return;
            }

            // Only a non-null definition updates the key. Clearing the navigation leaves
            // ID_MesswertDefinition as it is, because that key must stay intact.
            if (MesswertDefinition != null)
            {
                ID_MesswertDefinition = MesswertDefinition.ID;
            }

            // Original-value bookkeeping and StartTracking work as in FixupEinheit.
            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertDefinition")
                    && (ChangeTracker.OriginalValues["MesswertDefinition"] == MesswertDefinition))
                {
                    ChangeTracker.OriginalValues.Remove("MesswertDefinition");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertDefinition", previousValue);
                }
                if (MesswertDefinition != null && !MesswertDefinition.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertDefinition.StartTracking();
                }
            }
        }

        /// <summary>
        /// Moves the cascade-delete subscription to the new MesswertGruppe even while
        /// deserializing, like FixupMesswertDefinition.
        /// </summary>
        private void FixupMesswertGruppe(MesswertGruppe previousValue)
        {
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }

            if (MesswertGruppe != null)
            {
                MesswertGruppe.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            if (IsDeserializing)
            {
                return;
            }

            // A null group leaves ID_MesswertGruppe unchanged, so the key survives
            // ClearNavigationProperties.
            if (MesswertGruppe != null)
            {
                ID_MesswertGruppe = MesswertGruppe.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertGruppe")
                    && (ChangeTracker.OriginalValues["MesswertGruppe"] == MesswertGruppe))
                {
                    ChangeTracker.OriginalValues.Remove("MesswertGruppe");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertGruppe", previousValue);
                }
                if (MesswertGruppe != null && !MesswertGruppe.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertGruppe.StartTracking();
                }
            }
        }

        /// <summary>
        /// Works like FixupEinheit, for MesswertTyp and ID_ReferenzTyp.
        /// </summary>
        private void FixupMesswertTyp(MesswertTyp previousValue, bool skipKeys = false)
        {
            if (IsDeserializing)
            {
                return;
            }

            if (MesswertTyp != null)
            {
                ID_ReferenzTyp = MesswertTyp.ID;
            }
            else if (!skipKeys)
            {
                ID_ReferenzTyp = null;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                if (ChangeTracker.OriginalValues.ContainsKey("MesswertTyp")
                    && (ChangeTracker.OriginalValues["MesswertTyp"] == MesswertTyp))
                {
                    ChangeTracker.OriginalValues.Remove("MesswertTyp");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("MesswertTyp", previousValue);
                }
                if (MesswertTyp != null && !MesswertTyp.ChangeTracker.ChangeTrackingEnabled)
                {
                    MesswertTyp.StartTracking();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks only that ID_MesswertGruppe is not 0. A freshly constructed entity still has 0,
        /// so it fails with ZMD002 until a group ID or a MesswertGruppe is assigned.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();

            if (ID_MesswertGruppe == 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("ZMD002", "Gruppe ist ungültig!"));
            }

            return result;
        }

        #endregion

        #region Private

        /// <summary>
        /// Backing fields for the key, foreign-key and value properties. The properties compare
        /// against these fields before raising change handling.
        /// </summary>
        private int _iD_MesswertDefinition;
        private string _partNum;
        private short _orderStep;
        private short _callNum;
        private int _iD_MesswertGruppe;
        private Nullable<int> _iD_ReferenzEinheit;
        private Nullable<int> _iD_ReferenzTyp;
        private Nullable<double> _vorgabeWert;
        private Nullable<double> _referenzWert;
        private Nullable<bool> _nutze_ReferenzWert;
        /// <summary>
        /// In this class these fields are written only by their property setters, so the fixups and
        /// the cascade-delete wiring run with every change.
        /// </summary>
        private Einheit _einheit;
        private MesswertDefinition _messwertDefinition;
        private MesswertGruppe _messwertGruppe;
        private MesswertTyp _messwertTyp;

        /// <summary>
        /// Backing store for the explicit PropertyChanged event. It carries no DataMember, so
        /// subscribers are not serialized with the entity.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;
        private ObjectChangeTracker _changeTracker;

        #endregion
    }
}
