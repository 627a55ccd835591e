/*
 * Builds a terminal, an order step, a PLANDATA call and a resource with runtime and quantity rows,
 * plus one production booking from 06:00 to 14:00, then checks the RM service end to end. The
 * booking is first linked to the resource and to the call through the two Create calls. The later
 * reads (last booking, order at a given time, booking lookup by time window) depend on those
 * links. The test ends with quantity writes: an unknown booking yields null, and writing the same
 * object again replaces the amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a terminal's production booking is assigned to resources and order steps and read back per resource.
    /// </summary>
    [Collection("Host")]
    public class ProductionBookingTests
    {
        private readonly HostFixture host;
        public ProductionBookingTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Booking_AssignedToResourceAndOrderStep_IsFoundAgain()
        {
            // The terminal number also serves as the order step number in Arbeitsgang and
            // PLANDATA.
            const short vtterm = 7039;
            var start = new DateTime(2024, 3, 4, 6, 0, 0);
            var end = new DateTime(2024, 3, 4, 14, 0, 0);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (@p0, @p1)", vtterm, "J39-Presse");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (70039, @p0)", "J39-Stück");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (@p0, 70039)", vtterm);
            int callIndex = HostFixture.Insert("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [Tool]) VALUES (@p0, @p1, 1, @p1, @p2)", "J39-A1", vtterm, "WKZ-39");
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J39-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J39-Werkzeug");
            // Runtime of 60 setup, 7200 production and 0 interruption; only ZeitInProduktion is
            // read back.
            HostFixture.Sql("INSERT INTO [RM].[Ressource_Laufzeit] ([ID_Ressource], [ZeitInRuesten], [ZeitInProduktion], [ZeitInUnterbrechung]) VALUES (@p0, 60, 7200, 0)", resource);
            HostFixture.Sql("INSERT INTO [RM].[Ressource_Menge] ([ID_Ressource], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType], [Menge]) VALUES (@p0, 1, 1, 1, 42)", resource);
            // Evaluierungsdatum is set equal to Ende, so the last-changes date checked below
            // matches either column.
            int booking = HostFixture.Insert("INSERT INTO [RM].[Buchungssatz_Produktion] ([Start], [Ende], [VTTERMNUM], [Evaluierungsdatum]) VALUES (@p0, @p1, @p2, @p1)", start, end, vtterm);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // Both lookups take terminal, order number, call number 1 and order step, matching
                // the PLANDATA row seeded above.
                Assert.Equal(callIndex, rm.GetCallIndex(vtterm, "J39-A1", 1, vtterm));
                Assert.Equal("WKZ-39", rm.GetTool(vtterm, "J39-A1", 1, vtterm));
                Assert.True(rm.CreateZuordnung_Buchungssatz_Ressource(booking, new List<int> { resource }));
                Assert.True(rm.CreateZuordnung_Buchungssatz_Plandata(booking, new List<int> { callIndex }));

                Assert.Equal(booking, rm.GetLastBuchungssatzForResource(resource).ID);
                Assert.Equal(end, rm.GetLastChangesDate(resource));
                Assert.Equal(callIndex, rm.GetBuchungssatz_Produktion(booking).Zuordnung_Buchungssatz_Plandata.Single().CallIndex);
                // The window 07:00 to 08:00 lies inside the booking, and the call index filter
                // matches its PLANDATA link.
                Assert.Equal(booking, rm.FindBuchungssatz_ProduktionForBrRsn(vtterm, start.AddHours(1), start.AddHours(2), callIndex).Single().ID);
                // 09:00 falls inside the booking and yields the order number; 05:00 is before
                // Start and yields null.
                Assert.Equal("J39-A1", rm.getResourceOrderForDateTime(resource, start.AddHours(3)));
                Assert.Null(rm.getResourceOrderForDateTime(resource, start.AddHours(-1)));

                Assert.Equal(7200, rm.GetResourceLaufzeit(resource).ZeitInProduktion);
                Assert.Equal(42m, rm.GetResourceMenge(resource).Single().Menge);

                // an unknown booking is not written, and does not hold up the writes after it
                Assert.Null(rm.WriteBuchungssatz_Produktion_MengeItem(new Buchungssatz_Produktion_Menge { ID_Buchungssatz_Produktion = -1, ZyklusFaktor = 1, ID_CounterClass = 1, ID_CounterType = 1, Menge = 5 }));
                // The same object is written first with Menge 10 and then with 25; both reads
                // below expect 25, so the second write replaces the first amount for this booking.
                var pieces = new Buchungssatz_Produktion_Menge { ID_Buchungssatz_Produktion = booking, ZyklusFaktor = 1, ID_CounterClass = 1, ID_CounterType = 1, Menge = 10 };
                Assert.Equal(10m, rm.WriteBuchungssatz_Produktion_MengeItem(pieces).Menge);
                pieces.Menge = 25;
                rm.WriteBuchungssatz_Produktion_MengeItem(pieces);
                Assert.Equal(25m, rm.GetBuchungssatz_Produktion_MengeItem(pieces).Menge);
                // Read straight from the table to confirm the amount reached the database, not
                // only the service.
                Assert.Equal(25m, HostFixture.Sql("SELECT [Menge] FROM [RM].[Buchungssatz_Produktion_Menge] WHERE [ID_Buchungssatz_Produktion] = @p0", booking));
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
