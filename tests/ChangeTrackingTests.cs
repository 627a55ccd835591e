/*
 * Unit tests of entity change tracking, run in memory without the host. They cover state
 * transitions, recorded original values, primary-key change records and collection add and remove
 * bookkeeping with back-reference fixup. They also check that all of this survives a
 * DataContractSerializer round trip. MarkAsUnchanged puts an entity in the loaded, tracked state
 * the later changes are checked against, so most cases call it before changing anything.
 */
using System.IO;
using System.Runtime.Serialization;
using RENRILIO.Model.Shared;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// The change-tracking rules of the entity classes that the save path (UpdateEntity /
    /// UpdateEntityBDE, PrimaryKeyUpdater) rests on.
    /// </summary>
    public class ChangeTrackingTests
    {
        [Fact]
        public void PropertyChange_OnTrackedEntity_MarksModifiedAndKeepsFirstOriginalValue()
        {
            // A new entity is Added, and untracked changes leave the state alone.
            var structure = new Ressourcenaufbau { ID = 1, ID_Kategorie = 3 };
            Assert.Equal(ObjectState.Added, structure.ChangeTracker.State);

            // As after loading: Unchanged and tracked.
            structure.MarkAsUnchanged();
            Assert.True(structure.ChangeTracker.ChangeTrackingEnabled);
            // Two changes in a row: the kept original is 3, from before the first change, not 4.
            structure.ID_Kategorie = 4;
            structure.ID_Kategorie = 5;

            Assert.Equal(ObjectState.Modified, structure.ChangeTracker.State);
            Assert.Equal(3, structure.ChangeTracker.OriginalValues["ID_Kategorie"]);
            Assert.True(structure.IsPropertyModified(s => s.ID_Kategorie));
            Assert.Equal(3, structure.GetOriginalProperty(s => s.ID_Kategorie));

            // A new entity stays Added whatever is changed afterwards.
            var type = new Typ();
            type.MarkAsAdded();
            // A change to an Added entity leaves it Added rather than Modified.
            type.Name = "Presse";
            Assert.Equal(ObjectState.Added, type.ChangeTracker.State);

            // An entity loaded untracked can be marked for delete directly.
            var loaded = new Typenaufbau { ID = 2 };
            loaded.MarkAsUnchanged();
            // With tracking switched off, MarkAsDeleted still sets the state.
            loaded.ChangeTracker.ChangeTrackingEnabled = false;
            loaded.MarkAsDeleted();
            Assert.Equal(ObjectState.Deleted, loaded.ChangeTracker.State);
        }

        [Fact]
        public void KeyChange_IsRecordedForTrackedEntities_NotForAddedOnes()
        {
            var department = new Abteilung { ID = 5, Bezeichner = "Montage" };
            Assert.False(department.IsPrimaryKeyUpdated());

            department.MarkAsUnchanged();
            // The key moves 5 → 7 → 9. The record keeps the first original value 5 and the latest
            // value 9, both as short.
            department.ID = 7;
            department.ID = 9;

            Assert.True(department.IsPrimaryKeyUpdated());
            PrimaryKeyChangeInfo info = department.PrimaryKeyChangeInfos["ID"];
            Assert.Equal((short)5, info.OriginalValue);
            Assert.Equal((short)9, info.NewValue);

            var added = new ForeignPart { ORDERNUM = "A1", ForeignPartnum = "K1" };
            added.MarkAsAdded();
            // For an Added entity, a key change is not recorded.
            added.ForeignPartnum = "K2";
            Assert.False(added.IsPrimaryKeyUpdated());
        }

        [Fact]
        public void CollectionChanges_AreRecordedAndKeepBothSidesInStep()
        {
            var location = new ContainerLocation { ID = 2 };
            var existing = new Container();
            location.Container.Add(existing);
            location.MarkAsUnchanged();

            var added = new Container();
            location.Container.Add(added);
            // Adding the same item twice counts once, so Count is 2: the existing item plus the
            // new one.
            location.Container.Add(added);

            Assert.Equal(2, location.Container.Count);
            // Adding fixes up the other side as well: the back-reference points at the location,
            // and ID_ContainerLocation takes its ID 2.
            Assert.Same(location, added.ContainerLocation);
            Assert.Equal(2, added.ID_ContainerLocation);
            Assert.Contains(added, location.ChangeTracker.ObjectsAddedToCollectionProperties["Container"]);

            location.Container.Remove(existing);
            // Removing a tracked item records it and clears its back-reference.
            Assert.Contains(existing, location.ChangeTracker.ObjectsRemovedFromCollectionProperties["Container"]);
            Assert.Null(existing.ContainerLocation);

            // Removing an item added in the same session only takes back the addition.
            location.Container.Remove(added);
            // The Container entry disappears entirely rather than staying empty, since the added
            // item was its only entry.
            Assert.False(location.ChangeTracker.ObjectsAddedToCollectionProperties.ContainsKey("Container"));
        }

        [Fact]
        public void DataContractRoundTrip_KeepsStateAndOriginalValues()
        {
            var type = new Typ { ID = 1, Name = "Presse", ID_Typenaufbau = 3 };
            type.MarkAsUnchanged();
            var structure = new Typenaufbau { ID = 4, Name = "Pressen" };
            structure.MarkAsUnchanged();
            // Assigning the Typenaufbau with ID 4 moves ID_Typenaufbau from 3 to 4, which makes
            // the type Modified before it is serialized.
            type.Typenaufbau = structure;

            var serializer = new DataContractSerializer(typeof(Typ));
            Typ copy;
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, type);
                // The stream is rewound so ReadObject starts at the beginning of what WriteObject
                // wrote.
                stream.Position = 0;
                copy = (Typ)serializer.ReadObject(stream);
            }

            // State, original value, current value and tracking flag must all match the object as
            // it was before writing.
            Assert.Equal(ObjectState.Modified, copy.ChangeTracker.State);
            Assert.Equal(3, copy.ChangeTracker.OriginalValues["ID_Typenaufbau"]);
            Assert.Equal(4, copy.ID_Typenaufbau);
            Assert.True(copy.ChangeTracker.ChangeTrackingEnabled);
            // Values read from the stream are no changes: the unchanged neighbour stays Unchanged.
            Assert.Equal("Pressen", copy.Typenaufbau.Name);
            Assert.Equal(ObjectState.Unchanged, copy.Typenaufbau.ChangeTracker.State);
        }
    }
}
