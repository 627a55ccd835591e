-- Tabellen des BDE-Modells (BDEEntities), einschliesslich der Tabellen, die auch das RM-Modell abbildet
-- (dbo.PLANDATA, dbo.WORKSTATION, [RM].Buchungssatz_Produktion) und der Zuordnungstabelle Workstation/Arbeitsgang.

CREATE TABLE [dbo].[MDEDATA] (
    [ORDERNUM] nvarchar(32) NULL,
    [CALLINDEX] smallint NULL,
    [TIMEID] smallint NULL,
    [TIMEBEGIN] datetime NULL,
    [TIMEEND] datetime NULL,
    [BREAKREASON] smallint NULL,
    [USERID] smallint NULL,
    [PIECE] decimal(18, 4) NULL,
    [ErrorPiece] decimal(18, 4) NULL,
    [Machine] smallint NULL,
    [Useraction] smallint NULL,
    [DateBegin] datetime NULL,
    [DateEnd] datetime NULL,
    [Korrektur] smallint NULL,
    [LayerNum] smallint NULL,
    [CostCenter] smallint NULL,
    [Version] smallint NULL,
    [VTTERMNUM] smallint NULL,
    [MDECounter] int IDENTITY(1,1) NOT NULL,
    [callnum] smallint NULL,
    [Worktime] int NULL,
    [PrepID] smallint NULL,
    [ActiveMach] smallint NULL,
    [WLength] float NULL,
    [EvalDate] datetime NULL,
    [BS_erstellt] bit NULL,
    [USERCount] smallint NULL,
    [PPMin] decimal(18, 4) NULL,
    [ATag] smallint NULL,
    [ATDatum] datetime NULL,
    [ZYKLUSPIECE] decimal(18, 4) NULL,
    [WorktimeDivider] int NOT NULL DEFAULT (0),
    [FLSAUFTRAGMONONLY] int NULL,
    [WORKINGSTARTEND] datetime NULL,
    [ChargenID] int NULL,
    [ShiftType] smallint NULL,
    [BS_RM_erstellt] bit NULL,
    [MW_Schleifzyklus] int NULL,
    [FCharge] nvarchar(255) NULL,
    [Active] bit NULL,
    [BreakReasonCounter] int NULL,
    [ReworkPieces] decimal(18, 4) NULL,
    [ID_ChosenResourceSetup] int NULL,
    CONSTRAINT [PK_MDEDATA] PRIMARY KEY ([MDECounter])
)
GO
CREATE TABLE [dbo].[MDEDATA_Charge] (
    [ID] int NOT NULL,
    [Position] int NOT NULL,
    [Charge] nvarchar(255) NULL,
    [Position_Component] int NULL,
    [ID_Component] int NULL,
    CONSTRAINT [PK_MDEDATA_Charge] PRIMARY KEY ([ID], [Position])
)
GO
CREATE TABLE [dbo].[MDEDATA_Pieces] (
    [MDECounter] int NOT NULL,
    [Pieces] decimal(18, 4) NOT NULL DEFAULT (0),
    [ZyklusPiece] decimal(18, 4) NOT NULL,
    [CounterClass] int NOT NULL,
    [CounterType] int NOT NULL,
    [UserID] nvarchar(50) NOT NULL,
    [Reason] nvarchar(50) NOT NULL,
    [Timestamp] datetime NULL,
    CONSTRAINT [PK_MDEDATA_Pieces] PRIMARY KEY ([MDECounter], [ZyklusPiece], [CounterClass], [CounterType], [UserID], [Reason])
)
GO
CREATE TABLE [dbo].[MDEDATA_USER] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [MDECounter] int NULL,
    [USERID] smallint NULL,
    CONSTRAINT [PK_MDEDATA_USER] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[BREAKREASONS] (
    [BRNr] smallint NOT NULL,
    [BRGROUP] int NOT NULL,
    [ErrorNum] int NULL,
    [PreviousBrID] smallint NULL,
    [Overwritable] bit NOT NULL DEFAULT (0),
    [Visible] bit NOT NULL DEFAULT (0),
    [Inactive] bit NULL,
    [SortIndex] int NULL,
    CONSTRAINT [PK_BREAKREASONS] PRIMARY KEY ([BRNr], [BRGROUP])
)
GO
CREATE TABLE [dbo].[ErrorTab] (
    [Errornum] int NOT NULL,
    [ErrorText] nvarchar(max) NULL,
    [Color] nvarchar(255) NULL,
    [Prod_BedingteUnterbrechung] bit NULL,
    [Technisch_Bedingt] bit NULL,
    [Organisatorisch_Bedingt] bit NULL,
    [Einrichten_Bedingt] bit NULL,
    [OhneZeitBerechnung] bit NULL,
    [Personalrelevant] bit NULL,
    [Marker] bit NOT NULL DEFAULT (0),
    [WerkzeugBedingt] bit NULL,
    [Reparaturtext] nvarchar(255) NULL,
    [Nachschleifen] bit NULL,
    [StartsignalIgnorieren] bit NULL,
    CONSTRAINT [PK_ErrorTab] PRIMARY KEY ([Errornum])
)
GO
CREATE TABLE [dbo].[MASCHINE] (
    [MACHINENUM] smallint NOT NULL,
    [Name] nvarchar(32) NULL,
    [Gruppe] smallint NULL,
    [RULEID] smallint NULL,
    [IsMaterial] smallint NULL,
    [Version] smallint NULL,
    [fMaxDiameter] decimal(18, 4) NULL,
    [fMinDiameter] decimal(18, 4) NULL,
    [fMinTenStrength] decimal(18, 4) NULL,
    [fMaxTenStrength] decimal(18, 4) NULL,
    [fMinWickelVerh] decimal(18, 4) NULL,
    [fMAxWickelverh] decimal(18, 4) NULL,
    [fCapacity] decimal(18, 4) NULL,
    [upsize_ts] timestamp NULL,
    [BRGROUP] int NULL,
    [BRGROUPCHANGETIME] datetime NULL,
    CONSTRAINT [PK_MASCHINE] PRIMARY KEY ([MACHINENUM])
)
GO
CREATE TABLE [dbo].[WORKSTATION] (
    [STATIONNUM] nvarchar(255) NULL,
    [STATIONNAME] nvarchar(255) NULL,
    [ORDERSTEP] smallint NULL,
    [VTTERMNUM] smallint NOT NULL,
    [MACHINENUM] smallint NULL,
    [Version] smallint NULL,
    [StdSatz] decimal(18, 4) NULL,
    [StationGroup] smallint NULL,
    [PersProdRate] smallint NULL,
    [PersStdSatz] decimal(18, 4) NULL,
    [PlanGroup] smallint NULL,
    [upsize_ts] timestamp NULL,
    [ID_Model] int NULL,
    [PlanAP] int NULL,
    [ArbeitsplatzBezeichung] nvarchar(255) NULL,
    [Devision_ID] int NULL,
    [Plankapazitaet] decimal(18, 4) NULL,
    [BONUS_BASEVALUE] decimal(18, 4) NULL,
    [SubDevision_ID] int NULL,
    [Werk] smallint NULL,
    [CostUnit] nvarchar(255) NULL,
    [SortIndex] smallint NULL,
    [Linked] smallint NULL,
    [ValidMDE] smallint NULL,
    [ProzessdatenErfassen] bit NULL,
    [CreateBS] bit NULL,
    [ResourceGroup] nvarchar(255) NULL,
    [HandWorkstation] smallint NULL,
    [UseContainer] bit NULL,
    CONSTRAINT [PK_WORKSTATION] PRIMARY KEY ([VTTERMNUM])
)
GO
CREATE TABLE [dbo].[Abteilung] (
    [ID] smallint IDENTITY(1,1) NOT NULL,
    [Bezeichner] nvarchar(255) NULL,
    [Number] nvarchar(255) NULL,
    [Unterabteilung] bit NULL,
    [SortIndex] int NULL,
    CONSTRAINT [PK_Abteilung] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[AZModell_Benutzer_Change] (
    [AZ_Index] int IDENTITY(1,1) NOT NULL,
    [AZModell_Num] int NULL,
    [UserID] int NULL,
    [Datum] datetime NULL,
    CONSTRAINT [PK_AZModell_Benutzer_Change] PRIMARY KEY ([AZ_Index])
)
GO
CREATE TABLE [dbo].[BREAKREASONGROUPS] (
    [BRGROUP] int NOT NULL,
    [UGG_Namen] nvarchar(50) NULL,
    [Standart_UGG] bit NULL,
    CONSTRAINT [PK_BREAKREASONGROUPS] PRIMARY KEY ([BRGROUP])
)
GO
CREATE TABLE [dbo].[Kal_Modelle] (
    [ID_Model] int IDENTITY(1,1) NOT NULL,
    [AZ_ModelName] nvarchar(255) NULL,
    [Standart_Dauer] bit NULL,
    [BeginAuswerteTag] nvarchar(255) NULL,
    [Standart_Model] int NULL,
    [Ende_folgetag] int NULL,
    [Begin_Vortag] int NULL,
    CONSTRAINT [PK_Kal_Modelle] PRIMARY KEY ([ID_Model])
)
GO
CREATE TABLE [BEN].[Zuordnung_Benutzer_Benutzergruppe] (
    [ID_Benutzer] smallint NOT NULL,
    [ID_Benutzergruppe] int NOT NULL,
    [Gruppenleiter] bit NULL,
    CONSTRAINT [PK_Zuordnung_Benutzer_Benutzergruppe] PRIMARY KEY ([ID_Benutzer], [ID_Benutzergruppe])
)
GO
CREATE TABLE [BEN].[Gruppenrecht] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NULL,
    [ID_Gruppenkategorie] int NOT NULL DEFAULT (0),
    [Grouping] int NULL,
    [SortIndex] int NULL,
    [Visible] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Gruppenrecht] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [BEN].[Gruppenkategorie] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NULL,
    [Visible] bit NULL,
    [SortIndex] int NULL,
    CONSTRAINT [PK_Gruppenkategorie] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [BEN].[Zuordnung_Benutzergruppe_Gruppenrecht] (
    [ID_Benutzergruppe] int NOT NULL,
    [ID_Gruppenrecht] int NOT NULL,
    [ID_Befugnis] int NULL,
    CONSTRAINT [PK_Zuordnung_Benutzergruppe_Gruppenrecht] PRIMARY KEY ([ID_Benutzergruppe], [ID_Gruppenrecht])
)
GO
CREATE TABLE [BEN].[Benutzergruppe] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NULL,
    CONSTRAINT [PK_Benutzergruppe] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Material] (
    [Counter] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(32) NULL,
    [Nummer] nvarchar(32) NULL,
    [Quality] nvarchar(20) NULL,
    [TensStrg] nvarchar(20) NULL,
    [Specgravity] decimal(18, 4) NULL,
    [Price] decimal(18, 4) NULL,
    [Basis4Price] decimal(18, 4) NULL,
    [upsize_ts] timestamp NULL,
    CONSTRAINT [PK_Material] PRIMARY KEY ([Counter])
)
GO
CREATE TABLE [dbo].[MaterialDia] (
    [Counter] int NOT NULL,
    [Diameter] decimal(18, 4) NOT NULL,
    [Length] decimal(18, 4) NOT NULL,
    [upsize_ts] timestamp NULL,
    [Thickness] decimal(18, 4) NOT NULL,
    CONSTRAINT [PK_MaterialDia] PRIMARY KEY ([Counter], [Diameter], [Length], [Thickness])
)
GO
CREATE TABLE [dbo].[DefForeignPart] (
    [PARTNUM] nvarchar(50) NOT NULL,
    [Foreignpartnum] nvarchar(50) NOT NULL,
    [Foreignpartname] nvarchar(50) NULL,
    [AmountPerPiece] real NOT NULL DEFAULT (0),
    [AmountPercent] real NOT NULL DEFAULT (0),
    [SheetNum] nvarchar(255) NULL,
    [SheetIndex] nvarchar(255) NULL,
    [PosNum] smallint NOT NULL DEFAULT (0),
    CONSTRAINT [PK_DefForeignPart] PRIMARY KEY ([PARTNUM], [Foreignpartnum])
)
GO
CREATE TABLE [dbo].[Arbeitsgang] (
    [ORDERSTEP] smallint NOT NULL,
    [STEPNAME] nvarchar(32) NULL,
    [DefReihenfolge] smallint NULL,
    [Version] smallint NULL,
    [GravityID] smallint NULL,
    [ORDER4PIECE] smallint NULL,
    [ARG_bei_BS] bit NULL,
    [IDNR_EINHEIT] int NOT NULL,
    [Ueberlappung] int NOT NULL DEFAULT (0),
    [Ueberlappung_ENDE] int NOT NULL DEFAULT (0),
    [ERP_AG] bit NOT NULL DEFAULT (0),
    [OrderStep_BDE_AG] smallint NULL,
    [Takeover_AG] bit NULL,
    [StundenValid] bit NULL,
    [Ueberlappung_Stunden] decimal(18, 4) NULL,
    [ResponseTimeValues] smallint NULL,
    CONSTRAINT [PK_Arbeitsgang] PRIMARY KEY ([ORDERSTEP])
)
GO
CREATE TABLE [dbo].[PartGeo] (
    [PartNum] nvarchar(50) NOT NULL,
    [GeoNum1] decimal(18, 4) NULL,
    [GeoNum2] decimal(18, 4) NULL,
    [GeoNum3] decimal(18, 4) NULL,
    [GeoNum4] decimal(18, 4) NULL,
    [GeoNum5] decimal(18, 4) NULL,
    [GeoNum6] decimal(18, 4) NULL,
    [GeoNum7] decimal(18, 4) NULL,
    [GeoNum8] decimal(18, 4) NULL,
    [GeoNum9] decimal(18, 4) NULL,
    [GeoNum10] decimal(18, 4) NULL,
    [GeoNum11] nvarchar(255) NULL,
    [GeoNum12] nvarchar(255) NULL,
    [GeoNum13] nvarchar(255) NULL,
    [GeoNum14] nvarchar(255) NULL,
    [GeoNum15] nvarchar(255) NULL,
    [GeoNum16] nvarchar(255) NULL,
    [GeoNum17] nvarchar(255) NULL,
    [GeoNum18] nvarchar(255) NULL,
    [GeoNum19] nvarchar(255) NULL,
    [GeoNum20] nvarchar(255) NULL,
    [Version] smallint NULL,
    [upsize_ts] timestamp NULL,
    CONSTRAINT [PK_PartGeo] PRIMARY KEY ([PartNum])
)
GO
CREATE TABLE [dbo].[PlanGroup] (
    [Nummer] int NOT NULL,
    [PlanGroupID] int NULL,
    [Arbeitsplatzname] nvarchar(32) NULL,
    [Faktor] float NULL,
    [AZModell] int NULL,
    [OrderStep] int NULL,
    [Reihenfolge] int NULL,
    [Arbeitsplatznummer] int NULL,
    [PRIMARYAP] int NOT NULL DEFAULT (0),
    [VTTERMNUM] int NOT NULL DEFAULT (0),
    [Isvisible] bit NULL,
    CONSTRAINT [PK_PlanGroup] PRIMARY KEY ([Nummer])
)
GO
CREATE TABLE [dbo].[QSHeader] (
    [SachNr] nvarchar(50) NOT NULL,
    [ZeichNr] nvarchar(255) NULL,
    [Benennung] nvarchar(255) NULL,
    [Version] nvarchar(255) NULL,
    [Abteilung] nvarchar(255) NULL,
    [Sachbearbeiter] nvarchar(255) NULL,
    [Version_Datum] nvarchar(255) NULL,
    CONSTRAINT [PK_QSHeader] PRIMARY KEY ([SachNr])
)
GO
CREATE TABLE [PDE].[Einheit] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Einheit] nvarchar(255) NULL,
    CONSTRAINT [PK_PDE_Einheit] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[Erfassungsart] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NULL,
    CONSTRAINT [PK_Erfassungsart] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertBeschreibung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Einheit] int NOT NULL,
    [Name] nvarchar(50) NULL,
    [Typ] nvarchar(255) NULL,
    [Einzelwert] bit NULL,
    [Sortierindex] int NULL,
    CONSTRAINT [PK_MesswertBeschreibung] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertDefinition] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_MesswertTyp] int NOT NULL,
    [ID_MesswertBeschreibung] int NULL,
    [Sortierindex] int NULL,
    CONSTRAINT [PK_MesswertDefinition] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertGruppe] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NULL,
    [Sortierindex] int NULL,
    [AnzeigeText] nvarchar(max) NULL,
    [MonOnly] bit NULL,
    CONSTRAINT [PK_MesswertGruppe] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertTyp] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Kommentar] nvarchar(255) NULL,
    CONSTRAINT [PK_MesswertTyp] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] (
    [ID_MesswertDefinition] int NOT NULL,
    [PartNum] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [ID_MesswertGruppe] int NOT NULL,
    [ID_ReferenzEinheit] int NULL,
    [ID_ReferenzTyp] int NULL,
    [VorgabeWert] float NULL,
    [ReferenzWert] float NULL,
    [Nutze_ReferenzWert] bit NULL,
    CONSTRAINT [PK_Zuordnung_MesswertDefinition_DefOrderStep] PRIMARY KEY ([ID_MesswertDefinition], [PartNum], [OrderStep], [CallNum], [ID_MesswertGruppe])
)
GO
CREATE TABLE [dbo].[PLANDATA] (
    [ORDERNUM] nvarchar(32) NOT NULL,
    [VTTERMNUM] smallint NOT NULL,
    [CALLINDEX] int IDENTITY(1,1) NOT NULL,
    [PIECESTEP] decimal(18, 4) NULL,
    [COMPLETIONDATE] datetime NULL,
    [COMPLETIONTIME] datetime NULL,
    [PRODUCTIONBONUS] nvarchar(255) NULL,
    [PRODSTARTDATE] datetime NULL,
    [PRODSTARTTIME] datetime NULL,
    [STEPSHEETNUM] nvarchar(255) NULL,
    [STEPSTATUS] smallint NULL,
    [IDENT] decimal(18, 4) NULL,
    [CallNum] smallint NOT NULL,
    [PlanStatus] smallint NULL,
    [DeliverdateStep] smallint NULL,
    [OrderStep] smallint NOT NULL,
    [DeliverYearStep] nvarchar(255) NULL,
    [StepGravity] decimal(18, 4) NULL,
    [StepSheetIndex] nvarchar(255) NULL,
    [StepComment] nvarchar(max) NULL,
    [StepIstGravity] float NULL,
    [UserID] smallint NULL,
    [ActiveTerm] smallint NULL,
    [BMittel] nvarchar(255) NULL,
    [BMittelAlt] nvarchar(255) NULL,
    [Tool] nvarchar(255) NULL,
    [upsize_ts] timestamp NULL,
    [QSSachnummer] nvarchar(50) NULL,
    [ErrPiece] decimal(18, 4) NULL,
    [PlanAP] int NULL,
    [ZustandPlan] smallint NULL,
    [ReihenfolgePlan] int NULL,
    [Ueberlappung] int NULL,
    [PPSFeld1] nvarchar(255) NULL,
    [PPSFeld2] nvarchar(255) NULL,
    [PPSFeld3] nvarchar(255) NULL,
    [Release] int NULL,
    [Productiontime] nvarchar(255) NULL,
    [PrepareTime] nvarchar(255) NULL,
    [PrepareBonus] nvarchar(255) NULL,
    [ProdEndDate] datetime NULL,
    [EraseMark] bit NULL,
    [LoginMark] bit NULL,
    [PosNum] smallint NULL,
    [NOT_FOR_PLAN] int NOT NULL DEFAULT (0),
    [Verzoegerung] int NULL,
    [PLANUNGSNUMMERAktiv] int NOT NULL DEFAULT (0),
    [StepCommentLevel] int NULL,
    [PPSFeld4] nvarchar(255) NULL,
    [PPSFeld5] nvarchar(255) NULL,
    [ResourceGroup] nvarchar(255) NULL,
    [NoUpdateTrigger] bit NULL,
    [WKZLocked] bit NULL,
    [ProdTimeOpt] smallint NULL,
    [PrepareTimeOpt] smallint NULL,
    [InterruptTimeOpt] smallint NULL,
    [CalcProdTime] nvarchar(255) NULL,
    [CalcPrepareTime] nvarchar(255) NULL,
    [CalcInterruptTime] nvarchar(255) NULL,
    [ManufactBasePieces] decimal(18, 4) NULL,
    [ManufactBasePiecesProdTime] nvarchar(255) NULL,
    [ManufactBasePiecesInterruptTime] nvarchar(255) NULL,
    [ManufactPrepareTime] nvarchar(255) NULL,
    [ManufactInterruptTime] nvarchar(255) NULL,
    [InBearbeitung] bit NULL,
    [BasisPlanmenge] decimal(18, 4) NULL,
    [TraceabiltityLabelPrint] bit NULL,
    [DateOfCreation] datetime NULL,
    [LastUpdated] datetime NULL,
    [ID_ImportProtocol] int NULL,
    [ReworkPieces] decimal(18, 4) NULL,
    [CheckQS] bit NULL,
    CONSTRAINT [PK_PLANDATA] PRIMARY KEY ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep])
)
GO
CREATE TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] (
    [ID_MesswertDefinition] int NOT NULL,
    [VTTermNum] smallint NOT NULL,
    [ID_MesswertGruppe] int NOT NULL,
    [ID_Erfassungsart] int NOT NULL,
    [ID_ReferenzEinheit] int NULL,
    [ID_ReferenzTyp] int NULL,
    [ID_VorgabeEinstellung] int NULL,
    [VorgabeWert] float NULL,
    [ReferenzWert] float NULL,
    [InterfaceKennung] nvarchar(255) NULL,
    CONSTRAINT [PK_Zuordnung_MesswertDefinition_Workstation] PRIMARY KEY ([ID_MesswertDefinition], [VTTermNum], [ID_MesswertGruppe])
)
GO
CREATE TABLE [RM].[Buchungssatz_Produktion] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Start] datetime NOT NULL,
    [Ende] datetime NOT NULL,
    [ZeitInRuesten] int NOT NULL DEFAULT (0),
    [ZeitInProduktion] int NOT NULL DEFAULT (0),
    [ZeitInUnterbrechung] int NOT NULL DEFAULT (0),
    [ZeitInUnterbrechungWKZBedingt] int NULL,
    [VTTERMNUM] smallint NOT NULL,
    [Evaluierungsdatum] datetime NOT NULL,
    [UnterbrechungsgrundID] smallint NULL,
    [Gesamtmenge_kumuliert] int NULL,
    [Takte_kumuliert] int NULL,
    CONSTRAINT [PK_Buchungssatz_Produktion] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[Messung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [VTTermNum] smallint NOT NULL DEFAULT (0),
    [Uebernahmestatus] smallint NOT NULL DEFAULT (0),
    [Materialcharge] nvarchar(255) NULL,
    [Start] datetime NOT NULL,
    [Ende] datetime NOT NULL,
    [Pruefer] nvarchar(255) NULL,
    [Primaer] bit NULL,
    CONSTRAINT [PK_Messung] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[QSInstruction] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [SachNr] nvarchar(50) NULL,
    [PruefNr] int NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Pruefmittel] nvarchar(255) NULL,
    [Sollwert] nvarchar(255) NULL,
    [MaxWert] nvarchar(max) NULL,
    [MinWert] nvarchar(max) NULL,
    [Pruefumfang] nvarchar(255) NULL,
    [PruefFrequenz] smallint NULL,
    [FehlerFall] nvarchar(255) NULL,
    [Pruefer] nvarchar(255) NULL,
    [KurzBesch] nvarchar(20) NULL,
    CONSTRAINT [PK_QSInstruction] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[QSData] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ORDERNUM] nvarchar(32) NULL,
    [VTTermNum] smallint NULL,
    [CallNum] smallint NULL,
    [OrderStep] smallint NULL,
    [Sachnummer] nvarchar(50) NULL,
    [Pruefergebnis] nvarchar(255) NULL,
    [Zeit] datetime NULL,
    [Datum] datetime NULL,
    [LayerNum] smallint NULL,
    [UserID] smallint NULL,
    [Pruefmenge] int NULL,
    [Ausschuss] int NULL,
    [Pruefentscheid] int NULL,
    CONSTRAINT [PK_QSData] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertIst] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Messung] int NOT NULL,
    [ID_MesswertDefinition] int NOT NULL,
    [ID_MesswertGruppe] int NOT NULL,
    [Wert] float NOT NULL DEFAULT (0),
    [Zeitstempel] datetime NULL,
    [Messzyklus] smallint NOT NULL DEFAULT (0),
    [Zaehler] int NULL,
    CONSTRAINT [PK_MesswertIst] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [PDE].[MesswertSoll] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Messung] int NOT NULL,
    [ID_MesswertDefinition] int NOT NULL,
    [ID_MesswertGruppe] int NOT NULL,
    [Wert] float NOT NULL DEFAULT (0),
    [Zeitstempel] datetime NULL,
    [Messzyklus] smallint NOT NULL DEFAULT (0),
    [Zaehler] int NULL,
    CONSTRAINT [PK_MesswertSoll] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Parameter] (
    [Sort_Sektor] int NOT NULL DEFAULT (0),
    [Unsichtbar] bit NULL,
    [Sektor] nvarchar(50) NOT NULL,
    [Eintrag] nvarchar(50) NOT NULL,
    [Wert] nvarchar(max) NULL,
    CONSTRAINT [PK_Parameter] PRIMARY KEY ([Sektor], [Eintrag])
)
GO
CREATE TABLE [dbo].[DefOrderStep] (
    [PARTNUM] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [PRODUCTIONBONUS] nvarchar(255) NULL,
    [StepSheetNum] nvarchar(255) NULL,
    [StepSheetIndex] nvarchar(255) NULL,
    [BMittel] nvarchar(255) NULL,
    [StepComment] nvarchar(max) NULL,
    [BMittelAlt] nvarchar(255) NULL,
    [Tool] nvarchar(255) NULL,
    [QSSachnummer] nvarchar(50) NULL,
    [Zyklusstueckzahl] decimal(18, 4) NULL,
    [PRODUCTIONTIME] nvarchar(255) NULL,
    [PREPARETIME] nvarchar(255) NULL,
    [PREPAREBONUS] nvarchar(255) NULL,
    [AusschussFaktor] int NOT NULL DEFAULT (0),
    [SetProdZeit4Zyklus] bit NULL,
    [PosNum] smallint NULL,
    [PlanAP] int NULL,
    [PersonalFaktor] decimal(18, 4) NULL,
    [VerzoegerungNachProdEnde] int NULL,
    [ManufactBasePieces] decimal(18, 4) NULL,
    [ManufactBasePiecesProdTime] nvarchar(255) NULL,
    [ManufactBasePiecesInterruptTime] nvarchar(255) NULL,
    [ManufactPrepareTime] nvarchar(255) NULL,
    [ManufactInterruptTime] nvarchar(255) NULL,
    [ProdTimeOpt] smallint NULL,
    [PrepareTimeOpt] smallint NULL,
    [InterruptTimeOpt] smallint NULL,
    [ID_ImportProtocol] int NULL,
    [ResourceGroup] nvarchar(255) NULL,
    [PPSFeld1] nvarchar(255) NULL,
    [PPSFeld2] nvarchar(255) NULL,
    [PPSFeld3] nvarchar(255) NULL,
    [PPSFeld4] nvarchar(255) NULL,
    [PPSFeld5] nvarchar(255) NULL,
    [UseResourceMapping] bit NULL,
    [CheckQS] bit NULL,
    [TargetCycles] decimal(18, 4) NULL,
    [ID_TargetCyclesUnit] int NULL,
    CONSTRAINT [PK_DefOrderStep] PRIMARY KEY ([PARTNUM], [OrderStep], [CallNum])
)
GO
CREATE TABLE [dbo].[Artikel] (
    [PARTNUM] nvarchar(50) NOT NULL,
    [PARTNAME] nvarchar(255) NULL,
    [Version] smallint NULL,
    [Counter] int NULL,
    [Diameter] decimal(18, 4) NULL,
    [BASISPIECE] decimal(18, 4) NULL,
    [MatLength] decimal(18, 4) NULL,
    [upsize_ts] timestamp NULL,
    [Artikelgewicht] decimal(18, 4) NULL,
    [GewichtStueck] int NULL,
    [Leistungsfaktor] decimal(18, 4) NULL,
    [MachineNum] smallint NOT NULL DEFAULT (0),
    [PartNumCustomer] nvarchar(255) NULL,
    [Zeichnungsnummer] nvarchar(255) NULL,
    [KorrekturPlanstart] int NULL,
    [TraceabilityLevel] smallint NULL,
    [Behaeltermenge] decimal(18, 4) NULL,
    [BehaelterUeberfertigungErlaubt] bit NULL,
    [Mehrfertigungsfaktor] decimal(18, 4) NULL,
    [ID_ImportProtocol] int NULL,
    [Thickness] decimal(18, 4) NULL,
    CONSTRAINT [PK_Artikel] PRIMARY KEY ([PARTNUM])
)
GO
CREATE TABLE [dbo].[CounterClasses] (
    [ID] int NOT NULL,
    [Name] nvarchar(50) NULL,
    [CountBehaviorID] int NOT NULL DEFAULT (0),
    [ExportParameter] nvarchar(255) NULL,
    CONSTRAINT [PK_CounterClasses] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Benutzer] (
    [USERID] smallint NOT NULL,
    [UserKey] nvarchar(255) NULL,
    [USERNAME] nvarchar(255) NULL,
    [USERFIRSTNAME] nvarchar(255) NULL,
    [StdSatz] decimal(18, 4) NULL,
    [Kostenstelle] nvarchar(255) NULL,
    [USERGROUP] smallint NULL,
    [BRGROUP] int NULL,
    [BRGROUPCHANGETIME] datetime NULL,
    [Rechte] int NULL,
    [ID_Model] int NULL,
    [Abteilung] smallint NOT NULL,
    [Unterabteilung] smallint NULL,
    [LaendervorwahlTel1] nvarchar(255) NULL,
    [VorwahlTel1] nvarchar(255) NULL,
    [RufnummerTel1] nvarchar(255) NULL,
    [LaendervorwahlTel2] nvarchar(255) NULL,
    [VorwahlTel2] nvarchar(255) NULL,
    [RufnummerTel2] nvarchar(255) NULL,
    [Mail] nvarchar(255) NULL,
    [Passwort] nvarchar(255) NULL,
    [LoginName] nvarchar(255) NULL,
    CONSTRAINT [PK_Benutzer] PRIMARY KEY ([USERID])
)
GO
CREATE TABLE [dbo].[Geometrie] (
    [ORDERNUM] nvarchar(32) NOT NULL,
    [GeoNum1] decimal(18, 4) NULL,
    [GeoNum2] decimal(18, 4) NULL,
    [GeoNum3] decimal(18, 4) NULL,
    [GeoNum4] decimal(18, 4) NULL,
    [GeoNum5] decimal(18, 4) NULL,
    [GeoNum6] decimal(18, 4) NULL,
    [GeoNum7] decimal(18, 4) NULL,
    [GeoNum8] decimal(18, 4) NULL,
    [GeoNum9] decimal(18, 4) NULL,
    [GeoNum10] decimal(18, 4) NULL,
    [GeoNum11] nvarchar(255) NULL,
    [GeoNum12] nvarchar(255) NULL,
    [GeoNum13] nvarchar(255) NULL,
    [GeoNum14] nvarchar(255) NULL,
    [GeoNum15] nvarchar(255) NULL,
    [GeoNum16] nvarchar(255) NULL,
    [GeoNum17] nvarchar(255) NULL,
    [GeoNum18] nvarchar(255) NULL,
    [GeoNum19] nvarchar(255) NULL,
    [GeoNum20] nvarchar(255) NULL,
    [Version] smallint NULL,
    [upsize_ts] timestamp NULL,
    CONSTRAINT [PK_Geometrie] PRIMARY KEY ([ORDERNUM])
)
GO
CREATE TABLE [dbo].[EINHEIT] (
    [IDNR] int NOT NULL,
    [NAME] nvarchar(255) NULL,
    [BESCHREIBUNG] nvarchar(max) NULL,
    [IDNR_BASIS_EINHEIT] int NOT NULL DEFAULT (0),
    [IDNR_ANZEIGE_EINHEIT] int NOT NULL DEFAULT (0),
    [DEZIMALSTELLEN] int NOT NULL DEFAULT (0),
    [FAKTOR] decimal(18, 4) NOT NULL DEFAULT (0),
    [GERMAN] nvarchar(255) NULL,
    [English] nvarchar(255) NULL,
    [Tschechisch] nvarchar(255) NULL,
    CONSTRAINT [PK_EINHEIT] PRIMARY KEY ([IDNR])
)
GO
CREATE TABLE [dbo].[ForeignPart] (
    [ORDERNUM] nvarchar(32) NOT NULL,
    [ForeignPartnum] nvarchar(50) NOT NULL,
    [PARTNUM] nvarchar(50) NULL,
    [Export] bit NULL,
    [AmountPerOrder] real NULL,
    CONSTRAINT [PK_ForeignPart] PRIMARY KEY ([ORDERNUM], [ForeignPartnum])
)
GO
CREATE TABLE [dbo].[Logo] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LogoAuswertungTopLeft] varbinary(max) NULL,
    [LogoAuswertungTopRight] varbinary(max) NULL,
    CONSTRAINT [PK_Logo] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Spalte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Spaltenname] nvarchar(255) NULL,
    [ID_Tabelle] int NOT NULL,
    [Spaltenindex] smallint NOT NULL DEFAULT (0),
    [ID_Text] int NULL,
    [ID_Kurztext] int NULL,
    [Konfigurierbar] bit NOT NULL DEFAULT (0),
    [DefaultBreite] smallint NULL,
    [Sichtbar] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Spalte] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Spaltenkonfiguration] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Spalte] int NOT NULL,
    [ID_User] smallint NOT NULL,
    [Sichtbar] bit NULL,
    [Breite] smallint NULL,
    [Position] smallint NULL,
    CONSTRAINT [PK_Spaltenkonfiguration] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Tabellen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Tabellenname] nvarchar(255) NULL,
    [ID_Text] int NULL,
    CONSTRAINT [PK_Tabellen] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[AllPlanGroups] (
    [PlanGroupID] int IDENTITY(1,1) NOT NULL,
    [Bezeichnung] nvarchar(32) NULL,
    [Reihenfolge] int NULL,
    [Faktor] float NULL,
    [AZModell] int NULL,
    [AnzahlUser] int NULL,
    [UserAnteilRuesten] int NULL,
    [UserAnteilProduktion] int NULL,
    [UserAnteilUnterbrechung] int NULL,
    [ResourceGroup] nvarchar(255) NULL,
    CONSTRAINT [PK_AllPlanGroups] PRIMARY KEY ([PlanGroupID])
)
GO
CREATE TABLE [dbo].[Kal_Feiertage] (
    [ID_Feiertag] int IDENTITY(1,1) NOT NULL,
    [Bezeichnung] nvarchar(255) NULL,
    [Sortierung] int NULL,
    CONSTRAINT [PK_Kal_Feiertage] PRIMARY KEY ([ID_Feiertag])
)
GO
CREATE TABLE [dbo].[Kal_Feiertages_Eintraege] (
    [ID_Model] int NOT NULL,
    [ID_Feiertage] int NOT NULL,
    CONSTRAINT [PK_Kal_Feiertages_Eintraege] PRIMARY KEY ([ID_Model], [ID_Feiertage])
)
GO
CREATE TABLE [dbo].[BONUS_FACTOR] (
    [ID] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_BONUS_FACTOR] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[PLANDATA_GANT] (
    [CALLINDEX] int NOT NULL,
    [PLANUNGSNUMMER] int NOT NULL DEFAULT (0),
    [PRODSTARTDATE] datetime NOT NULL,
    [PrepareTime] nvarchar(255) NULL,
    [Productiontime] nvarchar(255) NULL,
    [PrepareBonus] nvarchar(255) NULL,
    [FIXIERT] int NOT NULL DEFAULT (0),
    [CallNum] int NOT NULL DEFAULT (0),
    [POSNUM] int NULL,
    [PIECESTEP] int NULL,
    [IsPrepareTime] int NOT NULL DEFAULT (0),
    [IsProductionTime] int NOT NULL DEFAULT (0),
    [IsPrepareBonus] int NOT NULL DEFAULT (0),
    [Piece] decimal(18, 4) NOT NULL DEFAULT (0),
    [ErrorPiece] decimal(18, 4) NOT NULL DEFAULT (0),
    [DAUER_VORAUSSSICHTLICH] int NOT NULL DEFAULT (0),
    [PlanmnegeOld] decimal(18, 4) NULL,
    [ProdTimeOld] int NULL,
    [ProjectenDisabled] bit NULL,
    [EINGEPLANTAM] datetime NOT NULL,
    [TERMIN] datetime NULL,
    [Ende_Voraussichtlich] datetime NULL,
    [PlanAP] int NULL,
    [PlanAPOld] int NULL,
    [PRODSTARTDATE_OLD] datetime NULL,
    CONSTRAINT [PK_PLANDATA_GANT] PRIMARY KEY ([CALLINDEX])
)
GO
CREATE TABLE [dbo].[Kal_Standarttage] (
    [Counter] int IDENTITY(1,1) NOT NULL,
    [ID_Model] int NOT NULL DEFAULT (0),
    [Schicht] smallint NOT NULL DEFAULT (0),
    [Pos] int NOT NULL DEFAULT (0),
    [Anfang] nvarchar(255) NULL,
    [Ende] nvarchar(255) NULL,
    [Tag] smallint NOT NULL DEFAULT (0),
    [Dauer] int NOT NULL DEFAULT (0),
    [BONUS_FACTOR_ID] int NULL,
    [Schichttyp] tinyint NULL,
    CONSTRAINT [PK_Kal_Standarttage] PRIMARY KEY ([Counter])
)
GO
CREATE TABLE [dbo].[Kal_AusnahmetageAT] (
    [ID_Model] int NOT NULL,
    [Datum] nvarchar(10) NOT NULL,
    [ID_Datum] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Kal_AusnahmetageAT] PRIMARY KEY ([ID_Model], [Datum])
)
GO
CREATE TABLE [dbo].[Kal_Ausnahmetage] (
    [Counter] int IDENTITY(1,1) NOT NULL,
    [ID_Model] int NOT NULL DEFAULT (0),
    [Schicht] smallint NOT NULL DEFAULT (0),
    [Pos] int NOT NULL DEFAULT (0),
    [Anfang] nvarchar(255) NULL,
    [Ende] nvarchar(255) NULL,
    [Datum] nvarchar(10) NULL,
    [Dauer] int NULL,
    [BONUS_FACTOR_ID] int NULL,
    [Schichttyp] tinyint NULL,
    CONSTRAINT [PK_Kal_Ausnahmetage] PRIMARY KEY ([Counter])
)
GO
CREATE TABLE [dbo].[CUSTOMER] (
    [CUSTUMERNUM] int NOT NULL,
    [COMPANY] nvarchar(32) NULL,
    [PLZ] nvarchar(5) NULL,
    [CITY] nvarchar(24) NULL,
    [STREET] nvarchar(24) NULL,
    [PHONE] nvarchar(32) NULL,
    [PERSON] nvarchar(32) NULL,
    [CUSTUMERPRIORITY] nvarchar(3) NULL,
    [Version] smallint NULL,
    [ShortCut] nvarchar(10) NULL,
    [CustomerBez] nvarchar(32) NULL,
    CONSTRAINT [PK_CUSTOMER] PRIMARY KEY ([CUSTUMERNUM])
)
GO
CREATE TABLE [dbo].[Commision] (
    [ORDERNUM] nvarchar(32) NOT NULL,
    [CUSTUMERNUM] int NULL,
    [SHEETNUM] nvarchar(255) NULL,
    [DELIVERDAY] datetime NULL,
    [DELIVERMAX] datetime NULL,
    [ORDERPIECE] decimal(18, 4) NULL,
    [CUSTUMERPRIORITY] nvarchar(255) NULL,
    [Counter] int NULL,
    [MATERIALAMOUNT] decimal(18, 4) NULL,
    [DBVERSION] nvarchar(255) NULL,
    [PARTNUM] nvarchar(50) NULL,
    [Version] smallint NULL,
    [BarNummer] smallint NULL,
    [Color] int NULL,
    [KW] smallint NULL,
    [Diameter] decimal(18, 4) NULL,
    [Year] nvarchar(255) NULL,
    [MatLength] decimal(18, 4) NULL,
    [Lockstate] smallint NULL,
    [Station] smallint NULL,
    [upsize_ts] timestamp NULL,
    [Projektnummer] nvarchar(255) NULL,
    [Baugruppennummer] nvarchar(255) NULL,
    [PLANSTART] datetime NULL,
    [ChangedPiece] decimal(18, 4) NULL,
    [ChangedPieceTimeStamp] datetime NULL,
    [SampleOrder] bit NULL,
    [Behaeltermenge] decimal(18, 4) NULL,
    [BehaelterUeberfertigungErlaubt] bit NULL,
    [ID_ImportProtocol] int NULL,
    [Thickness] decimal(18, 4) NULL,
    CONSTRAINT [PK_Commision] PRIMARY KEY ([ORDERNUM])
)
GO
CREATE TABLE [dbo].[AZModell_Schedule] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_PlanGroup] int NOT NULL DEFAULT (0),
    [ID_Kal_Modelle] int NOT NULL DEFAULT (0),
    [Start] datetime NOT NULL,
    [RecordingRelevant] bit NOT NULL DEFAULT (0),
    [VTTERMNUM] smallint NOT NULL,
    [Ende] datetime NULL,
    CONSTRAINT [PK_AZModell_Schedule] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Component] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Number] nvarchar(50) NULL,
    [Name] nvarchar(50) NULL,
    [ID_Unit] int NOT NULL,
    [StockPieces] decimal(18, 4) NULL,
    [StockDate] datetime NULL,
    [NextDeliveryPieces] decimal(18, 4) NULL,
    [NextDeliveryDate] datetime NULL,
    [RestPieces] decimal(18, 4) NULL,
    [RestDate] datetime NULL,
    [MaterialComponent] bit NOT NULL DEFAULT (0),
    [DocumentationLevel] int NOT NULL DEFAULT (0),
    [ID_ImportProtocol] int NULL,
    CONSTRAINT [PK_Component] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Mapping_Plandata_Component] (
    [CallIndex] int NOT NULL,
    [ID_Component] int NOT NULL,
    [Position] int NOT NULL,
    [PieceFactor] decimal(18, 4) NOT NULL DEFAULT (0),
    [ComponentChanged] bit NOT NULL DEFAULT (0),
    [ID_ImportProtocol] int NULL,
    CONSTRAINT [PK_Mapping_Plandata_Component] PRIMARY KEY ([CallIndex], [ID_Component], [Position])
)
GO
CREATE TABLE [dbo].[Mapping_DefOrderStep_Component] (
    [PartNum] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [ID_Component] int NOT NULL,
    [Position] int NOT NULL,
    [PieceFactor] decimal(18, 4) NOT NULL DEFAULT (0),
    [ID_ImportProtocol] int NULL,
    CONSTRAINT [PK_Mapping_DefOrderStep_Component] PRIMARY KEY ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position])
)
GO
CREATE TABLE [dbo].[BS_Consumption] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Plandata] int NOT NULL DEFAULT (0),
    [ComponentNumber] nvarchar(255) NULL,
    [ComponentPosition] int NULL,
    [ID_Charge] int NOT NULL DEFAULT (0),
    [Charge] nvarchar(255) NULL,
    [Stock] decimal(18, 4) NULL,
    [Consumption] decimal(18, 4) NULL,
    [Timestamp] datetime NOT NULL,
    [Ordernum] nvarchar(32) NULL,
    [OrderStep] smallint NOT NULL DEFAULT (0),
    [CallNum] smallint NOT NULL DEFAULT (0),
    [VttermNum] smallint NOT NULL DEFAULT (0),
    [PosNum] smallint NULL,
    [PPSFeld1] nvarchar(255) NULL,
    [PPSFeld2] nvarchar(255) NULL,
    [PPSFeld3] nvarchar(255) NULL,
    [PPSFeld4] nvarchar(255) NULL,
    [PPSFeld5] nvarchar(255) NULL,
    [Changed] bit NOT NULL DEFAULT (0),
    [Exported] bit NOT NULL DEFAULT (0),
    [ExportTime] datetime NULL,
    [NoExport] bit NOT NULL DEFAULT (0),
    [ExportError] int NULL,
    [ExportMessage] nvarchar(max) NULL,
    CONSTRAINT [PK_BS_Consumption] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[AZModell_Change] (
    [AZ_Index] int IDENTITY(1,1) NOT NULL,
    [VTTermnum] smallint NOT NULL,
    [AZModell_Num] int NOT NULL,
    [Datum] datetime NOT NULL,
    CONSTRAINT [PK_AZModell_Change] PRIMARY KEY ([AZ_Index])
)
GO
CREATE TABLE [dbo].[BS] (
    [BS_MDECounter] int NOT NULL DEFAULT (0),
    [EintragCounter] int NOT NULL DEFAULT (0),
    [Changed] bit NOT NULL DEFAULT (0),
    [ORDERNUM] nvarchar(32) NULL,
    [CALLINDEX] smallint NULL,
    [callnum] smallint NOT NULL DEFAULT (0),
    [VTTERMNUM] smallint NULL,
    [USERID] smallint NULL,
    [TIMEBEGIN] nvarchar(255) NULL,
    [TIMEEND] nvarchar(255) NULL,
    [DateBegin] nvarchar(255) NULL,
    [DateEnd] nvarchar(255) NULL,
    [EvalDate] datetime NULL,
    [PIECE] decimal(18, 4) NULL,
    [ErrorPiece] decimal(18, 4) NULL,
    [PT] int NULL,
    [PR] int NULL,
    [PU] int NULL,
    [PKA] int NULL,
    [LayerNum] smallint NULL,
    [ExportTime] datetime NULL,
    [Exportiert] bit NOT NULL DEFAULT (0),
    [Status] smallint NULL,
    [Charge] nvarchar(255) NULL,
    [PPSFeld1] nvarchar(255) NULL,
    [PPSFeld2] nvarchar(255) NULL,
    [PPSFeld3] nvarchar(255) NULL,
    [ATag] smallint NULL,
    [ATDatum] datetime NULL,
    [H_PER_1000] decimal(18, 4) NULL,
    [PR_Soll] int NULL,
    [ID] int IDENTITY(1,1) NOT NULL,
    [EINHEIT] nvarchar(255) NULL,
    [Charge1] nvarchar(255) NULL,
    [Charge2] nvarchar(255) NULL,
    [Charge3] nvarchar(255) NULL,
    [Charge4] nvarchar(255) NULL,
    [PPSFeld4] nvarchar(255) NULL,
    [PPSFeld5] nvarchar(255) NULL,
    [PosNum] int NULL,
    [ExportMessage] nvarchar(max) NULL,
    [NoExport] bit NOT NULL DEFAULT (0),
    [ExportError] int NULL,
    [PieceKumuliert] decimal(18, 4) NULL,
    [Charge5] nvarchar(255) NULL,
    [Charge6] nvarchar(255) NULL,
    [Charge7] nvarchar(255) NULL,
    [Charge8] nvarchar(255) NULL,
    [Charge9] nvarchar(255) NULL,
    [ManuallyExportTrigger] bit NULL,
    [FCharge] nvarchar(255) NULL,
    [GeoNum3] nvarchar(255) NULL,
    [USERKEY] nvarchar(255) NULL,
    [CorrectionReason] nvarchar(255) NULL,
    [MultiUserID] nvarchar(255) NULL,
    [ReworkPieces] decimal(18, 4) NULL,
    [Storno_Exportiert] bit NULL,
    [CostUnit] nvarchar(255) NULL,
    [StornoCounter] int NULL,
    [Counter1] decimal(18, 4) NULL,
    [Counter2] decimal(18, 4) NULL,
    [Counter3] decimal(18, 4) NULL,
    [GoodManual] decimal(18, 4) NULL,
    [GoodCounter] decimal(18, 4) NULL,
    [GoodTotal] decimal(18, 4) NULL,
    [WasteManual] decimal(18, 4) NULL,
    [WasteCounter] decimal(18, 4) NULL,
    [WasteTotal] decimal(18, 4) NULL,
    [ReworkManual] decimal(18, 4) NULL,
    [ReworkCounter] decimal(18, 4) NULL,
    [TotalPieces] decimal(18, 4) NULL,
    [Korrekturmenge] decimal(18, 4) NULL,
    [Storno] bit NULL,
    CONSTRAINT [PK_BS] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[BS_USER] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [BS_MDECounter] int NULL,
    [EintragCounter] int NOT NULL DEFAULT (0),
    [Changed] bit NOT NULL DEFAULT (0),
    [ORDERNUM] nvarchar(32) NULL,
    [CALLINDEX] smallint NULL,
    [callnum] smallint NOT NULL DEFAULT (0),
    [VTTERMNUM] smallint NULL,
    [USERID] smallint NULL,
    [TIMEBEGIN] nvarchar(255) NULL,
    [TIMEEND] nvarchar(255) NULL,
    [DateBegin] nvarchar(255) NULL,
    [DateEnd] nvarchar(255) NULL,
    [EvalDate] datetime NULL,
    [PT] int NULL,
    [PR] int NULL,
    [PU] int NULL,
    [PKA] int NULL,
    [LayerNum] smallint NULL,
    [ExportTime] datetime NULL,
    [Exportiert] bit NOT NULL DEFAULT (0),
    [Status] smallint NULL,
    [PPSFeld1] nvarchar(255) NULL,
    [PPSFeld2] nvarchar(255) NULL,
    [PPSFeld3] nvarchar(255) NULL,
    [Charge] nvarchar(255) NULL,
    [BONUS_FACTOR_ID] int NULL,
    [PLANED_PIECES_PER_HOUR] decimal(18, 4) NULL,
    [BS_ID] int NULL,
    [Charge1] nvarchar(255) NULL,
    [Charge2] nvarchar(255) NULL,
    [Charge3] nvarchar(255) NULL,
    [Charge4] nvarchar(255) NULL,
    [PPSFeld4] nvarchar(255) NULL,
    [PPSFeld5] nvarchar(255) NULL,
    [PosNum] int NULL,
    [ExportMessage] nvarchar(max) NULL,
    [NoExport] bit NOT NULL DEFAULT (0),
    [ExportError] int NULL,
    [PieceKumuliert] decimal(18, 4) NULL,
    [Charge5] nvarchar(255) NULL,
    [Charge6] nvarchar(255) NULL,
    [Charge7] nvarchar(255) NULL,
    [Charge8] nvarchar(255) NULL,
    [Charge9] nvarchar(255) NULL,
    [ManuallyExportTrigger] bit NULL,
    [FCharge] nvarchar(255) NULL,
    [GeoNum3] nvarchar(255) NULL,
    [USERKEY] nvarchar(255) NULL,
    [PIECE] decimal(18, 4) NULL,
    [ErrorPiece] decimal(18, 4) NULL,
    [CorrectionReason] nvarchar(255) NULL,
    [ReworkPieces] decimal(18, 4) NULL,
    [Storno_Exportiert] bit NULL,
    [StornoCounter] int NULL,
    [Counter1] decimal(18, 4) NULL,
    [Counter2] decimal(18, 4) NULL,
    [Counter3] decimal(18, 4) NULL,
    [GoodManual] decimal(18, 4) NULL,
    [GoodCounter] decimal(18, 4) NULL,
    [GoodTotal] decimal(18, 4) NULL,
    [WasteManual] decimal(18, 4) NULL,
    [WasteCounter] decimal(18, 4) NULL,
    [WasteTotal] decimal(18, 4) NULL,
    [ReworkManual] decimal(18, 4) NULL,
    [ReworkCounter] decimal(18, 4) NULL,
    [TotalPieces] decimal(18, 4) NULL,
    [Korrekturmenge] decimal(18, 4) NULL,
    [Storno] bit NULL,
    CONSTRAINT [PK_BS_USER] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Mapping_DefOrderStep_Component_Out] (
    [PartNum] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [ID_Component] int NOT NULL,
    [PieceFactor] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Mapping_DefOrderStep_Component_Out] PRIMARY KEY ([PartNum], [OrderStep], [CallNum], [ID_Component])
)
GO
CREATE TABLE [dbo].[Mapping_Plandata_Component_Out] (
    [Callindex] int NOT NULL,
    [ID_Component] int NOT NULL,
    [PieceFactor] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Mapping_Plandata_Component_Out] PRIMARY KEY ([Callindex], [ID_Component])
)
GO
CREATE TABLE [dbo].[Container] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_ContainerType] int NOT NULL,
    [Code] nvarchar(255) NULL,
    [ID_ContainerLocation] int NULL,
    CONSTRAINT [PK_Container] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[ContainerContent] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_Container] int NOT NULL,
    [ID_Component] int NOT NULL,
    [FCharge] nvarchar(255) NULL,
    [Callindex_Created] int NOT NULL,
    [Position_Component_Created] int NOT NULL,
    [Created] datetime NOT NULL,
    [Pieces] decimal(18, 4) NOT NULL DEFAULT (0),
    [Capacity] decimal(18, 4) NULL,
    [ApprovalState] tinyint NOT NULL DEFAULT (0),
    [Cleared] bit NOT NULL DEFAULT (0),
    [Callindex_Processed] int NULL,
    [Processed] datetime NULL,
    CONSTRAINT [PK_ContainerContent] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[ContainerLocation] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    CONSTRAINT [PK_ContainerLocation] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[ContainerType] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NULL,
    [Description] nvarchar(255) NULL,
    [DefaultCapacity] decimal(18, 4) NULL,
    [Manufacturer] nvarchar(255) NULL,
    CONSTRAINT [PK_ContainerType] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[ContainerCapacity] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ID_ContainerType] int NOT NULL,
    [Partnum] nvarchar(50) NOT NULL,
    [OrderStep] smallint NOT NULL,
    [CallNum] smallint NOT NULL,
    [Capacity] decimal(18, 4) NOT NULL DEFAULT (0),
    [ID_Component] int NOT NULL,
    [ID_Component_Position] int NOT NULL,
    CONSTRAINT [PK_ContainerCapacity] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[TAKT_EINHEIT] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [GERMAN] nvarchar(255) NULL,
    [English] nvarchar(255) NULL,
    [Tschechisch] nvarchar(255) NULL,
    [Faktor] decimal(18, 4) NULL,
    [ZeitProTakt] decimal(18, 4) NULL,
    CONSTRAINT [PK_TAKT_EINHEIT] PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Zuordnung_Workstation_Arbeitsgang] (
    [VTTermNum] smallint NOT NULL,
    [OrderStep] smallint NOT NULL,
    CONSTRAINT [PK_Zuordnung_Workstation_Arbeitsgang] PRIMARY KEY ([VTTermNum], [OrderStep])
)
GO
ALTER TABLE [dbo].[Benutzer] ADD CONSTRAINT [FK_Benutzer_Abteilung1] FOREIGN KEY ([Abteilung]) REFERENCES [dbo].[Abteilung] ([ID])
GO
ALTER TABLE [dbo].[Benutzer] ADD CONSTRAINT [FK_Benutzer_Abteilung2] FOREIGN KEY ([Unterabteilung]) REFERENCES [dbo].[Abteilung] ([ID])
GO
ALTER TABLE [dbo].[PlanGroup] ADD CONSTRAINT [FK_PlanGroup_AllPlanGroups] FOREIGN KEY ([PlanGroupID]) REFERENCES [dbo].[AllPlanGroups] ([PlanGroupID])
GO
ALTER TABLE [dbo].[PLANDATA] ADD CONSTRAINT [FK_PLANDATA_Arbeitsgang] FOREIGN KEY ([OrderStep]) REFERENCES [dbo].[Arbeitsgang] ([ORDERSTEP])
GO
ALTER TABLE [dbo].[DefOrderStep] ADD CONSTRAINT [FK_DefOrderStep_Arbeitsgang] FOREIGN KEY ([OrderStep]) REFERENCES [dbo].[Arbeitsgang] ([ORDERSTEP])
GO
ALTER TABLE [dbo].[DefForeignPart] ADD CONSTRAINT [FK_DefForeignPart_Artikel] FOREIGN KEY ([PARTNUM]) REFERENCES [dbo].[Artikel] ([PARTNUM])
GO
ALTER TABLE [dbo].[DefOrderStep] ADD CONSTRAINT [FK_DefOrderStep_Artikel] FOREIGN KEY ([PARTNUM]) REFERENCES [dbo].[Artikel] ([PARTNUM])
GO
ALTER TABLE [dbo].[PartGeo] ADD CONSTRAINT [FK_PartGeo_Artikel] FOREIGN KEY ([PartNum]) REFERENCES [dbo].[Artikel] ([PARTNUM])
GO
ALTER TABLE [dbo].[Arbeitsgang] ADD CONSTRAINT [FK_Arbeitsgang_EINHEIT] FOREIGN KEY ([IDNR_EINHEIT]) REFERENCES [dbo].[EINHEIT] ([IDNR])
GO
ALTER TABLE [dbo].[Component] ADD CONSTRAINT [FK_Component_EINHEIT] FOREIGN KEY ([ID_Unit]) REFERENCES [dbo].[EINHEIT] ([IDNR])
GO
ALTER TABLE [dbo].[AZModell_Change] ADD CONSTRAINT [FK_AZModell_Change_WORKSTATION] FOREIGN KEY ([VTTermnum]) REFERENCES [dbo].[WORKSTATION] ([VTTERMNUM])
GO
ALTER TABLE [dbo].[AZModell_Schedule] ADD CONSTRAINT [FK_AZModell_Schedule_WORKSTATION] FOREIGN KEY ([VTTERMNUM]) REFERENCES [dbo].[WORKSTATION] ([VTTERMNUM])
GO
ALTER TABLE [RM].[Buchungssatz_Produktion] ADD CONSTRAINT [FK_Buchungssatz_Produktion_WORKSTATION] FOREIGN KEY ([VTTERMNUM]) REFERENCES [dbo].[WORKSTATION] ([VTTERMNUM])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_WORKSTATION] FOREIGN KEY ([VTTermNum]) REFERENCES [dbo].[WORKSTATION] ([VTTERMNUM])
GO
ALTER TABLE [dbo].[Spaltenkonfiguration] ADD CONSTRAINT [FK_Spaltenkonfiguration_Benutzer] FOREIGN KEY ([ID_User]) REFERENCES [dbo].[Benutzer] ([USERID])
GO
ALTER TABLE [BEN].[Zuordnung_Benutzer_Benutzergruppe] ADD CONSTRAINT [FK_Zuordnung_Benutzer_Benutzergruppe_Benutzer] FOREIGN KEY ([ID_Benutzer]) REFERENCES [dbo].[Benutzer] ([USERID])
GO
ALTER TABLE [BEN].[Zuordnung_Benutzer_Benutzergruppe] ADD CONSTRAINT [FK_Zuordnung_Benutzer_Benutzergruppe_Benutzergruppe] FOREIGN KEY ([ID_Benutzergruppe]) REFERENCES [BEN].[Benutzergruppe] ([ID])
GO
ALTER TABLE [BEN].[Zuordnung_Benutzergruppe_Gruppenrecht] ADD CONSTRAINT [FK_Zuordnung_Benutzergruppe_Gruppenrecht_Benutzergruppe] FOREIGN KEY ([ID_Benutzergruppe]) REFERENCES [BEN].[Benutzergruppe] ([ID])
GO
ALTER TABLE [dbo].[Benutzer] ADD CONSTRAINT [FK_Benutzer_BREAKREASONGROUPS] FOREIGN KEY ([BRGROUP]) REFERENCES [dbo].[BREAKREASONGROUPS] ([BRGROUP])
GO
ALTER TABLE [dbo].[BREAKREASONS] ADD CONSTRAINT [FK_BREAKREASONS_BREAKREASONS_Previous] FOREIGN KEY ([PreviousBrID], [BRGROUP]) REFERENCES [dbo].[BREAKREASONS] ([BRNr], [BRGROUP])
GO
ALTER TABLE [dbo].[ForeignPart] ADD CONSTRAINT [FK_ForeignPart_Commision] FOREIGN KEY ([ORDERNUM]) REFERENCES [dbo].[Commision] ([ORDERNUM])
GO
ALTER TABLE [dbo].[Geometrie] ADD CONSTRAINT [FK_Geometrie_Commision] FOREIGN KEY ([ORDERNUM]) REFERENCES [dbo].[Commision] ([ORDERNUM])
GO
ALTER TABLE [dbo].[ContainerContent] ADD CONSTRAINT [FK_ContainerContent_Component] FOREIGN KEY ([ID_Component]) REFERENCES [dbo].[Component] ([ID])
GO
ALTER TABLE [dbo].[Mapping_DefOrderStep_Component] ADD CONSTRAINT [FK_Mapping_DefOrderStep_Component_Component] FOREIGN KEY ([ID_Component]) REFERENCES [dbo].[Component] ([ID])
GO
ALTER TABLE [dbo].[Mapping_DefOrderStep_Component_Out] ADD CONSTRAINT [FK_Mapping_DefOrderStep_Component_Out_Component] FOREIGN KEY ([ID_Component]) REFERENCES [dbo].[Component] ([ID])
GO
ALTER TABLE [dbo].[Mapping_Plandata_Component] ADD CONSTRAINT [FK_Mapping_Plandata_Component_Component] FOREIGN KEY ([ID_Component]) REFERENCES [dbo].[Component] ([ID])
GO
ALTER TABLE [dbo].[Mapping_Plandata_Component_Out] ADD CONSTRAINT [FK_Mapping_Plandata_Component_Out_Component] FOREIGN KEY ([ID_Component]) REFERENCES [dbo].[Component] ([ID])
GO
ALTER TABLE [dbo].[ContainerContent] ADD CONSTRAINT [FK_ContainerContent_Container] FOREIGN KEY ([ID_Container]) REFERENCES [dbo].[Container] ([ID])
GO
ALTER TABLE [dbo].[Container] ADD CONSTRAINT [FK_Container_ContainerLocation] FOREIGN KEY ([ID_ContainerLocation]) REFERENCES [dbo].[ContainerLocation] ([ID])
GO
ALTER TABLE [dbo].[Container] ADD CONSTRAINT [FK_Container_ContainerType] FOREIGN KEY ([ID_ContainerType]) REFERENCES [dbo].[ContainerType] ([ID])
GO
ALTER TABLE [dbo].[ContainerCapacity] ADD CONSTRAINT [FK_ContainerCapacity_ContainerType] FOREIGN KEY ([ID_ContainerType]) REFERENCES [dbo].[ContainerType] ([ID])
GO
ALTER TABLE [dbo].[Commision] ADD CONSTRAINT [FK_Commision_CUSTOMER] FOREIGN KEY ([CUSTUMERNUM]) REFERENCES [dbo].[CUSTOMER] ([CUSTUMERNUM])
GO
ALTER TABLE [dbo].[Mapping_DefOrderStep_Component] ADD CONSTRAINT [FK_Mapping_DefOrderStep_Component_DefOrderStep] FOREIGN KEY ([PartNum], [OrderStep], [CallNum]) REFERENCES [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum])
GO
ALTER TABLE [dbo].[Mapping_DefOrderStep_Component_Out] ADD CONSTRAINT [FK_Mapping_DefOrderStep_Component_Out_DefOrderStep] FOREIGN KEY ([PartNum], [OrderStep], [CallNum]) REFERENCES [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_DefOrderStep_DefOrderStep] FOREIGN KEY ([PartNum], [OrderStep], [CallNum]) REFERENCES [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum])
GO
ALTER TABLE [PDE].[MesswertBeschreibung] ADD CONSTRAINT [FK_MesswertBeschreibung_Einheit] FOREIGN KEY ([ID_Einheit]) REFERENCES [PDE].[Einheit] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_DefOrderStep_Einheit] FOREIGN KEY ([ID_ReferenzEinheit]) REFERENCES [PDE].[Einheit] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_Einheit] FOREIGN KEY ([ID_ReferenzEinheit]) REFERENCES [PDE].[Einheit] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_Erfassungsart] FOREIGN KEY ([ID_Erfassungsart]) REFERENCES [PDE].[Erfassungsart] ([ID])
GO
ALTER TABLE [dbo].[BREAKREASONS] ADD CONSTRAINT [FK_BREAKREASONS_ErrorTab] FOREIGN KEY ([ErrorNum]) REFERENCES [dbo].[ErrorTab] ([Errornum])
GO
ALTER TABLE [BEN].[Zuordnung_Benutzergruppe_Gruppenrecht] ADD CONSTRAINT [FK_Zuordnung_Benutzergruppe_Gruppenrecht_Gruppenrecht] FOREIGN KEY ([ID_Gruppenrecht]) REFERENCES [BEN].[Gruppenrecht] ([ID])
GO
ALTER TABLE [dbo].[Kal_Feiertages_Eintraege] ADD CONSTRAINT [FK_Kal_Feiertages_Eintraege_Kal_Feiertage] FOREIGN KEY ([ID_Feiertage]) REFERENCES [dbo].[Kal_Feiertage] ([ID_Feiertag])
GO
ALTER TABLE [dbo].[AZModell_Change] ADD CONSTRAINT [FK_AZModell_Change_Kal_Modelle] FOREIGN KEY ([AZModell_Num]) REFERENCES [dbo].[Kal_Modelle] ([ID_Model])
GO
ALTER TABLE [dbo].[Benutzer] ADD CONSTRAINT [FK_Benutzer_Kal_Modelle] FOREIGN KEY ([ID_Model]) REFERENCES [dbo].[Kal_Modelle] ([ID_Model])
GO
ALTER TABLE [dbo].[ContainerCapacity] ADD CONSTRAINT [FK_ContainerCapacity_Mapping_DefOrderStep_Component] FOREIGN KEY ([Partnum], [OrderStep], [CallNum], [ID_Component], [ID_Component_Position]) REFERENCES [dbo].[Mapping_DefOrderStep_Component] ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position])
GO
ALTER TABLE [dbo].[ContainerContent] ADD CONSTRAINT [FK_ContainerContent_Mapping_Plandata_Component] FOREIGN KEY ([Callindex_Created], [ID_Component], [Position_Component_Created]) REFERENCES [dbo].[Mapping_Plandata_Component] ([CallIndex], [ID_Component], [Position])
GO
ALTER TABLE [dbo].[ContainerContent] ADD CONSTRAINT [FK_ContainerContent_Mapping_Plandata_Component_Out] FOREIGN KEY ([Callindex_Processed], [ID_Component]) REFERENCES [dbo].[Mapping_Plandata_Component_Out] ([Callindex], [ID_Component])
GO
ALTER TABLE [dbo].[MaterialDia] ADD CONSTRAINT [FK_MaterialDia_Material] FOREIGN KEY ([Counter]) REFERENCES [dbo].[Material] ([Counter])
GO
ALTER TABLE [dbo].[Artikel] ADD CONSTRAINT [FK_Artikel_MaterialDia] FOREIGN KEY ([Counter], [Diameter], [MatLength], [Thickness]) REFERENCES [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness])
GO
ALTER TABLE [PDE].[MesswertIst] ADD CONSTRAINT [FK_MesswertIst_Messung] FOREIGN KEY ([ID_Messung]) REFERENCES [PDE].[Messung] ([ID])
GO
ALTER TABLE [PDE].[MesswertSoll] ADD CONSTRAINT [FK_MesswertSoll_Messung] FOREIGN KEY ([ID_Messung]) REFERENCES [PDE].[Messung] ([ID])
GO
ALTER TABLE [PDE].[MesswertDefinition] ADD CONSTRAINT [FK_MesswertDefinition_MesswertBeschreibung] FOREIGN KEY ([ID_MesswertBeschreibung]) REFERENCES [PDE].[MesswertBeschreibung] ([ID])
GO
ALTER TABLE [PDE].[MesswertIst] ADD CONSTRAINT [FK_MesswertIst_MesswertDefinition] FOREIGN KEY ([ID_MesswertDefinition]) REFERENCES [PDE].[MesswertDefinition] ([ID])
GO
ALTER TABLE [PDE].[MesswertSoll] ADD CONSTRAINT [FK_MesswertSoll_MesswertDefinition] FOREIGN KEY ([ID_MesswertDefinition]) REFERENCES [PDE].[MesswertDefinition] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_DefOrderStep_MesswertDefinition] FOREIGN KEY ([ID_MesswertDefinition]) REFERENCES [PDE].[MesswertDefinition] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_MesswertDefinition] FOREIGN KEY ([ID_MesswertDefinition]) REFERENCES [PDE].[MesswertDefinition] ([ID])
GO
ALTER TABLE [PDE].[MesswertIst] ADD CONSTRAINT [FK_MesswertIst_MesswertGruppe] FOREIGN KEY ([ID_MesswertGruppe]) REFERENCES [PDE].[MesswertGruppe] ([ID])
GO
ALTER TABLE [PDE].[MesswertSoll] ADD CONSTRAINT [FK_MesswertSoll_MesswertGruppe] FOREIGN KEY ([ID_MesswertGruppe]) REFERENCES [PDE].[MesswertGruppe] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_DefOrderStep_MesswertGruppe] FOREIGN KEY ([ID_MesswertGruppe]) REFERENCES [PDE].[MesswertGruppe] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_MesswertGruppe] FOREIGN KEY ([ID_MesswertGruppe]) REFERENCES [PDE].[MesswertGruppe] ([ID])
GO
ALTER TABLE [PDE].[MesswertDefinition] ADD CONSTRAINT [FK_MesswertDefinition_MesswertTyp] FOREIGN KEY ([ID_MesswertTyp]) REFERENCES [PDE].[MesswertTyp] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_DefOrderStep_MesswertTyp] FOREIGN KEY ([ID_ReferenzTyp]) REFERENCES [PDE].[MesswertTyp] ([ID])
GO
ALTER TABLE [PDE].[Zuordnung_MesswertDefinition_Workstation] ADD CONSTRAINT [FK_Zuordnung_MesswertDefinition_Workstation_MesswertTyp] FOREIGN KEY ([ID_ReferenzTyp]) REFERENCES [PDE].[MesswertTyp] ([ID])
GO
ALTER TABLE [dbo].[DefOrderStep] ADD CONSTRAINT [FK_DefOrderStep_QSHeader] FOREIGN KEY ([QSSachnummer]) REFERENCES [dbo].[QSHeader] ([SachNr])
GO
ALTER TABLE [dbo].[QSData] ADD CONSTRAINT [FK_QSData_QSHeader] FOREIGN KEY ([Sachnummer]) REFERENCES [dbo].[QSHeader] ([SachNr])
GO
ALTER TABLE [dbo].[QSInstruction] ADD CONSTRAINT [FK_QSInstruction_QSHeader] FOREIGN KEY ([SachNr]) REFERENCES [dbo].[QSHeader] ([SachNr])
GO
ALTER TABLE [dbo].[Spaltenkonfiguration] ADD CONSTRAINT [FK_Spaltenkonfiguration_Spalte] FOREIGN KEY ([ID_Spalte]) REFERENCES [dbo].[Spalte] ([ID])
GO
ALTER TABLE [dbo].[Spalte] ADD CONSTRAINT [FK_Spalte_Tabellen] FOREIGN KEY ([ID_Tabelle]) REFERENCES [dbo].[Tabellen] ([ID])
GO
ALTER TABLE [dbo].[DefOrderStep] ADD CONSTRAINT [FK_DefOrderStep_TAKT_EINHEIT] FOREIGN KEY ([ID_TargetCyclesUnit]) REFERENCES [dbo].[TAKT_EINHEIT] ([ID])
GO
ALTER TABLE [dbo].[Zuordnung_Workstation_Arbeitsgang] ADD CONSTRAINT [FK_Zuordnung_Workstation_Arbeitsgang_WORKSTATION] FOREIGN KEY ([VTTermNum]) REFERENCES [dbo].[WORKSTATION] ([VTTERMNUM])
GO
ALTER TABLE [dbo].[Zuordnung_Workstation_Arbeitsgang] ADD CONSTRAINT [FK_Zuordnung_Workstation_Arbeitsgang_Arbeitsgang] FOREIGN KEY ([OrderStep]) REFERENCES [dbo].[Arbeitsgang] ([ORDERSTEP])
GO
