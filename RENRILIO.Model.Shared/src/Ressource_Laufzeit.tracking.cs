/*
 * Models a Ressource_Laufzeit record as a self-tracking entity whose key, ID_Ressource, also
 * refers to a linked Ressource, along with three integer time counters. Setting Ressource runs
 * FixupRessource, which moves this entity's HandleCascadeDelete subscription from the previous
 * principal's tracker to the new one. It also copies Ressource.ID into ID_Ressource and records
 * the previous reference as an original value. Changing ID_Ressource to a value that differs from
 * the linked Ressource's ID drops the link. Deleting the principal marks this entity deleted, and
 * deleting this entity clears its Ressource. Deserialization suspends fixup and enables tracking
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Preserves object identity during serialization and lets a linked Ressource appear in the
    /// stream.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Ressource))]
    public class Ressource_Laufzeit : IObjectWithChangeTracker, INotifyPropertyChanged, IRMEntity, IPrimaryKeyUpdated
    {
        public Ressource_Laufzeit()
        {
            PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
            UniqueKey = new EntityKey();
            UniqueKey.EntitySetName = "Ressource_Laufzeit";
        }


            [DataMember]
            public EntityKey UniqueKey { get; set; }
    

        #region Primitive Properties

        [DataMember]
        public int ID_Ressource
        {
            get { return _iD_Ressource; }
            set
            {

                if (_iD_Ressource != value)
                {
            
                        // Key edits are logged only while tracking is on and the entity is not
                        // Added; the first edit keeps the pre-edit value as OriginalValue.
                        if (ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added)
                        {
                            if (PrimaryKeyChangeInfos == null)
                            {
                                PrimaryKeyChangeInfos = new Dictionary<string, PrimaryKeyChangeInfo>();
                            }

                            PrimaryKeyChangeInfo primaryKeyChangeInfo = null;

                            if (PrimaryKeyChangeInfos.ContainsKey("ID_Ressource"))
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

                        // Skipped while deserializing, so filling the key cannot drop a Ressource
                        // link that is being restored.
                        if (!IsDeserializing)
                        {
                            // Example: with a linked Ressource of ID 4, setting 6 runs the
                            // Ressource setter with null, which unsubscribes the cascade and
                            // records the old link before the field becomes 6. Setting 4 keeps the
                            // link.
                            if (this.Ressource != null && this.Ressource.ID != value)
                            {
                                this.Ressource = null;
                            }
                        }
                        _iD_Ressource = value;
                    
                    OnPropertyChanged("ID_Ressource");
                }
            }
        }
        private int _iD_Ressource;

        [DataMember]
        public int ZeitInRuesten
        {
            get { return _zeitInRuesten; }
            set
            {
                if (_zeitInRuesten != value)
                {
                    _zeitInRuesten = value;
                    OnPropertyChanged("ZeitInRuesten");
                }
            }
        }
        private int _zeitInRuesten;

        [DataMember]
        public int ZeitInProduktion
        {
            get { return _zeitInProduktion; }
            set
            {
                if (_zeitInProduktion != value)
                {
                    _zeitInProduktion = value;
                    OnPropertyChanged("ZeitInProduktion");
                }
            }
        }
        private int _zeitInProduktion;

        [DataMember]
        public int ZeitInUnterbrechung
        {
            get { return _zeitInUnterbrechung; }
            set
            {
                if (_zeitInUnterbrechung != value)
                {
                    _zeitInUnterbrechung = value;
                    OnPropertyChanged("ZeitInUnterbrechung");
                }
            }
        }
        private int _zeitInUnterbrechung;

        #endregion

        #region Navigation Properties

        [DataMember]
        public Ressource Ressource
        {
            get { return _ressource; }
            set
            {
                if (!ReferenceEquals(_ressource, value))
                {
                    // A tracked entity that is not Added may only be linked to a principal whose
                    // ID matches its key. Example: with ID_Ressource 3, a Ressource with ID 3 is
                    // accepted and one with ID 5 throws. Null is always accepted.
                    if (((ChangeTracker.ChangeTrackingEnabled && ChangeTracker.State != ObjectState.Added) && (value != null)))
                    {
                        if ((ID_Ressource != value.ID))
                        {
                            throw new InvalidOperationException("Das Prinzipalende einer identifizierenden Beziehung kann nur geändert werden, wenn das abhängige Ende den Status Hinzugefügt aufweist.");
                        }
                    }
                    // The previous reference is passed to fixup so its cascade subscription can be
                    // removed.
                    var previousValue = _ressource;
                    _ressource = value;
                    FixupRessource(previousValue);
                    OnNavigationPropertyChanged("Ressource");
                }
            }
        }
        private Ressource _ressource;

        #endregion

        /// <summary>
        /// True once any key entry exists, even if the key was later restored.
        /// </summary>
        public bool IsPrimaryKeyUpdated()
        {
            return PrimaryKeyChangeInfos != null && PrimaryKeyChangeInfos.Count > 0;
        }

        [DataMember]
        public Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }

        #region ChangeTracking

        /// <summary>
        /// Added and Deleted states are kept; any other state becomes Modified on a scalar change.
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

        protected virtual void OnNavigationPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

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

        /// <summary>
        /// The tracker is created lazily. The setter moves the HandleObjectStateChanging
        /// subscription to whichever tracker is current.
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
        private ObjectChangeTracker _changeTracker;

        /// <summary>
        /// Clearing Ressource here runs FixupRessource, which also unsubscribes this entity from
        /// the principal's tracker.
        /// </summary>
        private void HandleObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                ClearNavigationProperties();


            }
        }

        /// <summary>
        /// FixupRessource hooks this to the linked Ressource's tracker, so a principal heading to
        /// Deleted calls MarkAsDeleted on this dependent.
        /// </summary>
        internal void HandleCascadeDelete(object sender, ObjectStateChangingEventArgs e)
        {
            if (e.NewState == ObjectState.Deleted)
            {
                this.MarkAsDeleted();
            }
        }

        #endregion

        #region Association Fixup

        private void FixupRessource(Ressource previousValue)
        {
            // Subscriptions are moved even during deserialization, so cascade delete also works
            // for a deserialized graph.
            if (previousValue != null)
            {
                previousValue.ChangeTracker.ObjectStateChanging -= HandleCascadeDelete;
            }

            if (Ressource != null)
            {
                Ressource.ChangeTracker.ObjectStateChanging += HandleCascadeDelete;
            }

            if (IsDeserializing)
            {
                return;
            }

            if (Ressource != null)
            {
                // This goes through the ID_Ressource setter. A different ID is logged as a key
                // change and marks the entity Modified, and the link stays because the IDs now
                // match.
                ID_Ressource = Ressource.ID;
            }

            if (ChangeTracker.ChangeTrackingEnabled)
            {
                // Setting the reference back to its recorded original removes the entry, so
                // switching A to B and back to A leaves nothing recorded; the check uses reference
                // equality.
                if (ChangeTracker.OriginalValues.ContainsKey("Ressource")
                    && (ChangeTracker.OriginalValues["Ressource"] == Ressource))
                {
                    ChangeTracker.OriginalValues.Remove("Ressource");
                }
                else
                {
                    ChangeTracker.RecordOriginalValue("Ressource", previousValue);
                }

                // A newly linked principal is switched to tracking, so its own changes are logged.
                if (Ressource != null && !Ressource.ChangeTracker.ChangeTrackingEnabled)
                {
                    Ressource.StartTracking();
                }
            }
        }

        #endregion

        protected bool IsDeserializing { get; private set; }

        [OnDeserializing]
        public void OnDeserializingMethod(StreamingContext context)
        {
            IsDeserializing = true;
        }

        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            // Once all members are filled, fixup resumes and tracking is enabled, so later edits
            // are logged.
            IsDeserializing = false;

            ChangeTracker.ChangeTrackingEnabled = true;

        }

        /// <summary>
        /// Virtual so derived types can clear more links; it runs when this entity heads to
        /// Deleted.
        /// </summary>
        protected virtual void ClearNavigationProperties()
        {
            Ressource = null;
        }
    }//END Ressource_Laufzeit.cs
}//END RENRILIO.Model.Shared
