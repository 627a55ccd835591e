-- Tabellen des Kontexts MData_VollIte_Entities (RM, RM.WARTUNG, LAN) und die nur per SQL erreichten Zuordnungstabellen.
-- PLANDATA, WORKSTATION und [RM].Buchungssatz_Produktion legt 10_bde.sql an.

CREATE TABLE [RM].[Aufbau_Historie] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Zeitstempel] datetime NOT NULL,
    [ID_Aufbau] int NOT NULL,
    [ID_Aufbau_Stamm] int NOT NULL,
    [Mitarbeiter] int NOT NULL,
    [ID_AufbauStatus] int NOT NULL,
    CONSTRAINT [PK_Aufbau_Historie] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Ressource_Menge] (
    [ID_Ressource] int NOT NULL,
    [ZyklusFaktor] decimal(18,4) NOT NULL,
    [ID_CounterClass] int NOT NULL,
    [ID_CounterType] int NOT NULL,
    [Menge] decimal(18,4) NULL,
    CONSTRAINT [PK_Ressource_Menge] PRIMARY KEY ([ID_Ressource], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType])
)
GO

CREATE TABLE [RM].[Stamm_Finanz] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [Inventarnummer] nvarchar(255) NULL,
    [Hersteller] nvarchar(255) NULL,
    [Anschaffungsdatum] datetime NULL,
    [Kostenstelle] nvarchar(255) NULL,
    [Eigentuemer] nvarchar(255) NULL,
    CONSTRAINT [PK_Stamm_Finanz] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_Lagerort] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [Ort] nvarchar(255) NULL,
    [AktuellerOrt] nvarchar(255) NULL,
    CONSTRAINT [PK_Stamm_Lagerort] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_MaschinenKompatibilitaet] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [VtTerm] int NOT NULL,
    CONSTRAINT [PK_Stamm_MaschinenKompatibilitaet] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_Zeichnung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [Zeichnungsnummer] nvarchar(255) NULL,
    [Zeichnungsindex] int NULL,
    CONSTRAINT [PK_Stamm_Zeichnung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Typenaufbau] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_Typenaufbau] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Instandhaltungsauftrag] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Wartung] int NULL,
    [ID_Ressource] int NOT NULL,
    [ID_InstandhaltungsauftragsStatus] int NOT NULL,
    [Freitext] nvarchar(max) NULL,
    [WartungAm] datetime NULL,
    [WartungIn] decimal(18,4) NULL,
    [ID_Buchungssatz_Produktion] int NULL,
    [ID_InstandhaltungsauftragsTyp] int NOT NULL,
    [Wert_Soll] int NULL,
    [Wert_Ist] int NULL,
    [Name] nvarchar(50) NULL,
    [ID_Zuordnung_Wartung_Ressource] int NULL,
    [Termin] datetime NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Menge_Ist] int NULL,
    [Takte_Ist] int NULL,
    [Laufzeit_Ist] int NULL,
    CONSTRAINT [PK_Instandhaltungsauftrag] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[InstandhaltungsauftragsStatus] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_InstandhaltungsauftragsStatus] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Instandhaltungsmaßnahme] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Instandhaltungsauftrag] int NOT NULL,
    [ID_User] int NULL,
    [ID_Wartungsschritt] int NULL,
    [VerbrauchtesMaterial] nvarchar(max) NULL,
    [Dauer] int NULL,
    [Freitext] nvarchar(max) NULL,
    [AbgeschlossenAm] datetime NULL,
    [Abgeschlossen] bit NULL,
    [ID_Reparaturtext] int NULL,
    [Name] nvarchar(50) NULL,
    [Beschreibung] nvarchar(max) NULL,
    CONSTRAINT [PK_Instandhaltungsmaßnahme] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsart] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [Farbe] int NULL,
    CONSTRAINT [PK_Wartungsart] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungstyp] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_Wartungstyp] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Typ] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [Praefix] nvarchar(255) NULL,
    [Position] int NULL,
    [Icon] varbinary(max) NULL,
    [ID_Typenaufbau] int NULL,
    CONSTRAINT [PK_Typ] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Wartung] int NOT NULL,
    [ID_Ressource] int NOT NULL,
    [Start_Dezimal] decimal(18,4) NULL,
    [Ende_Dezimal] decimal(18,4) NULL,
    [Start_Datum] datetime NULL,
    [Ende_Datum] datetime NULL,
    [NutzeStartwert] bit NULL,
    [NutzeEndwert] bit NULL,
    [ID_Wartungsintervall] int NULL,
    [ID_LetzteInstandhaltung] int NULL,
    [Aktiv] bit NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_Zuordnung_Wartung_Ressource] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Ressource] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Typ] int NOT NULL,
    [Variante] int NULL,
    [Name] nvarchar(50) NULL,
    [Freitext] nvarchar(max) NULL,
    [Erfassungsrelevant] tinyint NULL,
    [Nummer] nvarchar(50) NULL,
    [Seriennummer] nvarchar(255) NULL,
    [StatusWieHauptressource] bit NULL,
    CONSTRAINT [PK_Ressource] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Ressourcenaufbau] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Base] int NULL,
    [ID_Ressource] int NOT NULL,
    [ID_Kategorie] int NOT NULL,
    [Hauptressource] bit NULL,
    CONSTRAINT [PK_Ressourcenaufbau] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_Dokument] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [DateiPfad] nvarchar(255) NULL,
    CONSTRAINT [PK_Stamm_Dokument] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsabbildung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Wartungsschritt] int NOT NULL,
    [Pfad] nvarchar(255) NULL,
    CONSTRAINT [PK_Wartungsabbildung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsdokument] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Wartungsschritt] int NOT NULL,
    [Pfad] nvarchar(255) NULL,
    CONSTRAINT [PK_Wartungsdokument] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Kategorie] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [Icon] varbinary(max) NULL,
    CONSTRAINT [PK_Kategorie] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Kategorienaufbau] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Base] int NULL,
    [ID_Kategorie] int NOT NULL,
    [Position] int NOT NULL,
    CONSTRAINT [PK_Kategorienaufbau] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Buchungssatz_Produktion_Menge] (
    [ID_Buchungssatz_Produktion] int NOT NULL,
    [ZyklusFaktor] decimal(18,4) NOT NULL,
    [ID_CounterClass] int NOT NULL,
    [ID_CounterType] int NOT NULL,
    [Menge] decimal(18,4) NULL,
    CONSTRAINT [PK_Buchungssatz_Produktion_Menge] PRIMARY KEY ([ID_Buchungssatz_Produktion], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType])
)
GO

CREATE TABLE [RM].[Ressource_Laufzeit] (
    [ID_Ressource] int NOT NULL,
    [ZeitInRuesten] int NOT NULL,
    [ZeitInProduktion] int NOT NULL,
    [ZeitInUnterbrechung] int NOT NULL,
    CONSTRAINT [PK_Ressource_Laufzeit] PRIMARY KEY ([ID_Ressource])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsintervall] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Zyklisch] bit NOT NULL,
    [Intervall] int NULL,
    [VorschauIntervall] int NULL,
    [ID_Typ] int NOT NULL,
    [KeineAngaben] bit NULL,
    [calculateIntervalByLastTarget] bit NULL,
    CONSTRAINT [PK_Wartungsintervall] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsintervall_Laufzeit] (
    [ID_Wartungsintervall] int NOT NULL,
    CONSTRAINT [PK_Wartungsintervall_Laufzeit] PRIMARY KEY ([ID_Wartungsintervall])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsintervall_Takt] (
    [ID_Wartungsintervall] int NOT NULL,
    [NurTaktSignal] bit NULL,
    [AlleZaehlerklassen] bit NULL,
    CONSTRAINT [PK_Wartungsintervall_Takt] PRIMARY KEY ([ID_Wartungsintervall])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsintervall_Zeit] (
    [ID_Wartungsintervall] int NOT NULL,
    [ID_Wochentag] int NULL,
    [Wert_Tag] int NULL,
    [Wert_Monat] int NULL,
    [InklusiveSamstag] bit NULL,
    [InklusiveSonntag] bit NULL,
    [ID_IntervallEinheit] int NULL,
    [Wert_Datum] datetime NULL,
    CONSTRAINT [PK_Wartungsintervall_Zeit] PRIMARY KEY ([ID_Wartungsintervall])
)
GO

CREATE TABLE [RM].[Stamm_Laufzeit] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [LebensdauerStunden] int NULL,
    [LebensdauerTakte] int NULL,
    [LebensdauerMenge] int NULL,
    [StandzeitStunden] int NULL,
    [StandzeitTakte] int NULL,
    [StandzeitMenge] int NULL,
    [StandzeitKundeStunden] int NULL,
    [StandzeitKundeTakte] int NULL,
    [StandzeitKundeMenge] int NULL,
    CONSTRAINT [PK_Stamm_Laufzeit] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[InstandhaltungsauftragsTyp] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_InstandhaltungsauftragsTyp] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [ID_Art] int NOT NULL,
    [Freitext] nvarchar(max) NULL,
    [ID_Wartungsintervall] int NULL,
    CONSTRAINT [PK_Wartung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Zuordnung_Buchungssatz_Plandata] (
    [ID_Buchungssatz_Produktion] int NOT NULL,
    [CallIndex] int NOT NULL,
    CONSTRAINT [PK_Zuordnung_Buchungssatz_Plandata] PRIMARY KEY ([ID_Buchungssatz_Produktion], [CallIndex])
)
GO

CREATE TABLE [RM].[AufbauStatus] (
    [ID] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_AufbauStatus] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Status_Historie] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [ID_Status] int NOT NULL,
    [Start] datetime NOT NULL,
    [Ende] datetime NOT NULL,
    [StatusEingeleitetVomWerker_] nvarchar(255) NULL,
    [Kommentar] nvarchar(max) NULL,
    [ID_Benutzer] int NULL,
    CONSTRAINT [PK_Status_Historie] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Instandhaltungspruefung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Instandhaltungsauftrag] int NOT NULL,
    [ID_Benutzer] int NULL,
    [Pruefdatum] datetime NULL,
    [Pruefentscheid] bit NULL,
    CONSTRAINT [PK_Instandhaltungspruefung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[ErgriffeneMaßnahme] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Sprachtext] int NOT NULL,
    CONSTRAINT [PK_ErgriffeneMaßnahme] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [LAN].[Sprachtexte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Sprachtexte] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Instandhaltung_Historie] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Instandhaltungsauftrag] int NOT NULL,
    [ID_InstandhaltungsauftragsStatus] int NOT NULL,
    [ErstelltAm] datetime NULL,
    [ID_User] smallint NULL,
    [ID_Instandhaltungsmaßnahme] int NULL,
    [Von] datetime NULL,
    [Bis] datetime NULL,
    [Dauer] float NULL,
    CONSTRAINT [PK_Instandhaltung_Historie] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Artikelnummer] nvarchar(50) NULL,
    [ID_Instandhaltungsmaßnahme] int NOT NULL,
    [Anzahl] int NOT NULL,
    [ID_ErgriffeneMaßnahme] int NOT NULL,
    [ID_Benutzer] smallint NOT NULL,
    [Uhrzeit] datetime NULL,
    [Artikelname] nvarchar(255) NULL,
    CONSTRAINT [PK_Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_Ersatzteil] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [DateiPfad] nvarchar(255) NULL,
    [Trennzeichen] nvarchar(255) NULL,
    CONSTRAINT [PK_Stamm_Ersatzteil] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Reparaturtext] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Errornum] int NOT NULL,
    [Kurzbeschreibung] nvarchar(30) NULL,
    [Langbeschreibung] nvarchar(300) NULL,
    [Sortierindex] int NULL,
    [Inaktiv] bit NULL,
    [Aenderbar] bit NULL,
    CONSTRAINT [PK_Reparaturtext] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Stamm_Abbildung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NULL,
    [Pfad] nvarchar(255) NULL,
    CONSTRAINT [PK_Stamm_Abbildung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Status] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [Farbe] int NULL,
    [Schreibgeschuetzt] bit NULL,
    [Systemstatus] bit NULL,
    [RMStatus] bit NULL,
    CONSTRAINT [PK_Status] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM.WARTUNG].[Wartungsschritt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Wartung] int NOT NULL,
    [Beschreibung] nvarchar(300) NULL,
    [Vorgabezeit] int NULL,
    [Material] nvarchar(max) NULL,
    [Position] int NOT NULL,
    [Name] nvarchar(50) NULL,
    CONSTRAINT [PK_Wartungsschritt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Mapping_DefOrderStep_Ressource] (
    [PartNum] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [ID_Ressource] int NOT NULL,
    [ID_RootRessource] int NOT NULL,
    CONSTRAINT [PK_Mapping_DefOrderStep_Ressource] PRIMARY KEY ([PartNum], [OrderStep], [CallNum], [ID_Ressource])
)
GO

CREATE TABLE [RM.WARTUNG].[CommunicationConfigWartung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_CommunicationConfigWartung] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[ChosenResourceSetup] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Ressource] int NOT NULL,
    [ID_RootRessource] int NOT NULL,
    [ResourceGroupID] int NOT NULL,
    CONSTRAINT [PK_ChosenResourceSetup] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [RM].[Zuordnung_Buchungssatz_Ressource] (
    [ID_Buchungssatz_Prod] int NOT NULL,
    [ID_Ressource] int NOT NULL,
    CONSTRAINT [PK_Zuordnung_Buchungssatz_Ressource] PRIMARY KEY ([ID_Buchungssatz_Prod], [ID_Ressource])
)
GO

CREATE TABLE [LAN].[Zuordnung_Sprachen_Texte] (
    [TextID] int NOT NULL,
    [SprachID] int NOT NULL,
    [Sprachtext] nvarchar(max) NULL,
    CONSTRAINT [PK_Zuordnung_Sprachen_Texte] PRIMARY KEY ([TextID], [SprachID])
)
GO

ALTER TABLE [RM].[Zuordnung_Buchungssatz_Ressource] ADD CONSTRAINT [FK_Zuordnung_Buchungssatz_Ressource_ID_Buchungssatz_Prod] FOREIGN KEY ([ID_Buchungssatz_Prod]) REFERENCES [RM].[Buchungssatz_Produktion] ([ID])
GO
ALTER TABLE [RM].[Zuordnung_Buchungssatz_Ressource] ADD CONSTRAINT [FK_Zuordnung_Buchungssatz_Ressource_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Aufbau_Historie] ADD CONSTRAINT [FK_Aufbau_Historie_ID_AufbauStatus] FOREIGN KEY ([ID_AufbauStatus]) REFERENCES [RM].[AufbauStatus] ([ID])
GO
ALTER TABLE [RM].[Buchungssatz_Produktion_Menge] ADD CONSTRAINT [FK_Buchungssatz_Produktion_Menge_ID_Buchungssatz_Produktion] FOREIGN KEY ([ID_Buchungssatz_Produktion]) REFERENCES [RM].[Buchungssatz_Produktion] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_Buchungssatz_Produktion] FOREIGN KEY ([ID_Buchungssatz_Produktion]) REFERENCES [RM].[Buchungssatz_Produktion] ([ID])
GO
ALTER TABLE [RM].[Zuordnung_Buchungssatz_Plandata] ADD CONSTRAINT [FK_Zuordnung_Buchungssatz_Plandata_ID_Buchungssatz_Produktion] FOREIGN KEY ([ID_Buchungssatz_Produktion]) REFERENCES [RM].[Buchungssatz_Produktion] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ADD CONSTRAINT [FK_Zuordnung_Ersatzteil_Instandhaltungsmaßnahme_ID_ErgriffeneMaßnahme] FOREIGN KEY ([ID_ErgriffeneMaßnahme]) REFERENCES [RM.WARTUNG].[ErgriffeneMaßnahme] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltung_Historie] ADD CONSTRAINT [FK_Instandhaltung_Historie_ID_Instandhaltungsauftrag] FOREIGN KEY ([ID_Instandhaltungsauftrag]) REFERENCES [RM.WARTUNG].[Instandhaltungsauftrag] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsmaßnahme] ADD CONSTRAINT [FK_Instandhaltungsmaßnahme_ID_Instandhaltungsauftrag] FOREIGN KEY ([ID_Instandhaltungsauftrag]) REFERENCES [RM.WARTUNG].[Instandhaltungsauftrag] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungspruefung] ADD CONSTRAINT [FK_Instandhaltungspruefung_ID_Instandhaltungsauftrag] FOREIGN KEY ([ID_Instandhaltungsauftrag]) REFERENCES [RM.WARTUNG].[Instandhaltungsauftrag] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ADD CONSTRAINT [FK_Zuordnung_Wartung_Ressource_ID_LetzteInstandhaltung] FOREIGN KEY ([ID_LetzteInstandhaltung]) REFERENCES [RM.WARTUNG].[Instandhaltungsauftrag] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltung_Historie] ADD CONSTRAINT [FK_Instandhaltung_Historie_ID_InstandhaltungsauftragsStatus] FOREIGN KEY ([ID_InstandhaltungsauftragsStatus]) REFERENCES [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_InstandhaltungsauftragsStatus] FOREIGN KEY ([ID_InstandhaltungsauftragsStatus]) REFERENCES [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_InstandhaltungsauftragsTyp] FOREIGN KEY ([ID_InstandhaltungsauftragsTyp]) REFERENCES [RM.WARTUNG].[InstandhaltungsauftragsTyp] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltung_Historie] ADD CONSTRAINT [FK_Instandhaltung_Historie_ID_Instandhaltungsmaßnahme] FOREIGN KEY ([ID_Instandhaltungsmaßnahme]) REFERENCES [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ADD CONSTRAINT [FK_Zuordnung_Ersatzteil_Instandhaltungsmaßnahme_ID_Instandhaltungsmaßnahme] FOREIGN KEY ([ID_Instandhaltungsmaßnahme]) REFERENCES [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID])
GO
ALTER TABLE [RM].[Kategorienaufbau] ADD CONSTRAINT [FK_Kategorienaufbau_ID_Kategorie] FOREIGN KEY ([ID_Kategorie]) REFERENCES [RM].[Kategorie] ([ID])
GO
ALTER TABLE [RM].[Kategorienaufbau] ADD CONSTRAINT [FK_Kategorienaufbau_ID_Base] FOREIGN KEY ([ID_Base]) REFERENCES [RM].[Kategorienaufbau] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsmaßnahme] ADD CONSTRAINT [FK_Instandhaltungsmaßnahme_ID_Reparaturtext] FOREIGN KEY ([ID_Reparaturtext]) REFERENCES [RM].[Reparaturtext] ([ID])
GO
ALTER TABLE [RM].[ChosenResourceSetup] ADD CONSTRAINT [FK_ChosenResourceSetup_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [dbo].[Mapping_DefOrderStep_Ressource] ADD CONSTRAINT [FK_Mapping_DefOrderStep_Ressource_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Ressource_Laufzeit] ADD CONSTRAINT [FK_Ressource_Laufzeit_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Ressourcenaufbau] ADD CONSTRAINT [FK_Ressourcenaufbau_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Abbildung] ADD CONSTRAINT [FK_Stamm_Abbildung_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Dokument] ADD CONSTRAINT [FK_Stamm_Dokument_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Ersatzteil] ADD CONSTRAINT [FK_Stamm_Ersatzteil_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Finanz] ADD CONSTRAINT [FK_Stamm_Finanz_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Lagerort] ADD CONSTRAINT [FK_Stamm_Lagerort_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Laufzeit] ADD CONSTRAINT [FK_Stamm_Laufzeit_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_MaschinenKompatibilitaet] ADD CONSTRAINT [FK_Stamm_MaschinenKompatibilitaet_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Stamm_Zeichnung] ADD CONSTRAINT [FK_Stamm_Zeichnung_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Status_Historie] ADD CONSTRAINT [FK_Status_Historie_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ADD CONSTRAINT [FK_Zuordnung_Wartung_Ressource_ID_Ressource] FOREIGN KEY ([ID_Ressource]) REFERENCES [RM].[Ressource] ([ID])
GO
ALTER TABLE [RM].[Aufbau_Historie] ADD CONSTRAINT [FK_Aufbau_Historie_ID_Aufbau] FOREIGN KEY ([ID_Aufbau]) REFERENCES [RM].[Ressourcenaufbau] ([ID])
GO
ALTER TABLE [RM].[Status_Historie] ADD CONSTRAINT [FK_Status_Historie_ID_Status] FOREIGN KEY ([ID_Status]) REFERENCES [RM].[Status] ([ID])
GO
ALTER TABLE [RM].[Ressource] ADD CONSTRAINT [FK_Ressource_ID_Typ] FOREIGN KEY ([ID_Typ]) REFERENCES [RM].[Typ] ([ID])
GO
ALTER TABLE [RM].[Typ] ADD CONSTRAINT [FK_Typ_ID_Typenaufbau] FOREIGN KEY ([ID_Typenaufbau]) REFERENCES [RM].[Typenaufbau] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_Wartung] FOREIGN KEY ([ID_Wartung]) REFERENCES [RM.WARTUNG].[Wartung] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsschritt] ADD CONSTRAINT [FK_Wartungsschritt_ID_Wartung] FOREIGN KEY ([ID_Wartung]) REFERENCES [RM.WARTUNG].[Wartung] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ADD CONSTRAINT [FK_Zuordnung_Wartung_Ressource_ID_Wartung] FOREIGN KEY ([ID_Wartung]) REFERENCES [RM.WARTUNG].[Wartung] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartung] ADD CONSTRAINT [FK_Wartung_ID_Art] FOREIGN KEY ([ID_Art]) REFERENCES [RM.WARTUNG].[Wartungsart] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartung] ADD CONSTRAINT [FK_Wartung_ID_Wartungsintervall] FOREIGN KEY ([ID_Wartungsintervall]) REFERENCES [RM.WARTUNG].[Wartungsintervall] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsintervall_Laufzeit] ADD CONSTRAINT [FK_Wartungsintervall_Laufzeit_ID_Wartungsintervall] FOREIGN KEY ([ID_Wartungsintervall]) REFERENCES [RM.WARTUNG].[Wartungsintervall] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsintervall_Takt] ADD CONSTRAINT [FK_Wartungsintervall_Takt_ID_Wartungsintervall] FOREIGN KEY ([ID_Wartungsintervall]) REFERENCES [RM.WARTUNG].[Wartungsintervall] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsintervall_Zeit] ADD CONSTRAINT [FK_Wartungsintervall_Zeit_ID_Wartungsintervall] FOREIGN KEY ([ID_Wartungsintervall]) REFERENCES [RM.WARTUNG].[Wartungsintervall] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ADD CONSTRAINT [FK_Zuordnung_Wartung_Ressource_ID_Wartungsintervall] FOREIGN KEY ([ID_Wartungsintervall]) REFERENCES [RM.WARTUNG].[Wartungsintervall] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsmaßnahme] ADD CONSTRAINT [FK_Instandhaltungsmaßnahme_ID_Wartungsschritt] FOREIGN KEY ([ID_Wartungsschritt]) REFERENCES [RM.WARTUNG].[Wartungsschritt] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsabbildung] ADD CONSTRAINT [FK_Wartungsabbildung_ID_Wartungsschritt] FOREIGN KEY ([ID_Wartungsschritt]) REFERENCES [RM.WARTUNG].[Wartungsschritt] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsdokument] ADD CONSTRAINT [FK_Wartungsdokument_ID_Wartungsschritt] FOREIGN KEY ([ID_Wartungsschritt]) REFERENCES [RM.WARTUNG].[Wartungsschritt] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Wartungsintervall] ADD CONSTRAINT [FK_Wartungsintervall_ID_Typ] FOREIGN KEY ([ID_Typ]) REFERENCES [RM.WARTUNG].[Wartungstyp] ([ID])
GO
ALTER TABLE [RM.WARTUNG].[Instandhaltungsauftrag] ADD CONSTRAINT [FK_Instandhaltungsauftrag_ID_Zuordnung_Wartung_Ressource] FOREIGN KEY ([ID_Zuordnung_Wartung_Ressource]) REFERENCES [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID])
GO
