-- Gespeicherte Prozeduren und Funktionen, die der Dienst aufruft.

-- Kopiert den Auftragskopf (Commision) und seine Geometrie unter einer neuen Auftragsnummer.
CREATE PROCEDURE [dbo].[CopyCommisionEntry] @pOrigOrdernum varchar(32), @pNewOrdernum varchar(32), @pUseSAF bit AS
BEGIN
    INSERT INTO [dbo].[Commision] ([ORDERNUM], [CUSTUMERNUM], [SHEETNUM], [DELIVERDAY], [DELIVERMAX], [ORDERPIECE], [CUSTUMERPRIORITY], [Counter], [MATERIALAMOUNT], [DBVERSION], [PARTNUM], [Version], [BarNummer], [Color], [KW], [Diameter], [Year], [MatLength], [Lockstate], [Station], [Projektnummer], [Baugruppennummer], [PLANSTART], [ChangedPiece], [ChangedPieceTimeStamp], [SampleOrder], [Behaeltermenge], [BehaelterUeberfertigungErlaubt], [ID_ImportProtocol], [Thickness])
    SELECT @pNewOrdernum, [CUSTUMERNUM], [SHEETNUM], [DELIVERDAY], [DELIVERMAX], [ORDERPIECE], [CUSTUMERPRIORITY], [Counter], [MATERIALAMOUNT], [DBVERSION], [PARTNUM], [Version], [BarNummer], [Color], [KW], [Diameter], [Year], [MatLength], [Lockstate], [Station], [Projektnummer], [Baugruppennummer], [PLANSTART], [ChangedPiece], [ChangedPieceTimeStamp], [SampleOrder], [Behaeltermenge], [BehaelterUeberfertigungErlaubt], [ID_ImportProtocol], [Thickness]
    FROM [dbo].[Commision] WHERE [ORDERNUM] = @pOrigOrdernum

    INSERT INTO [dbo].[Geometrie] ([ORDERNUM], [GeoNum1], [GeoNum2], [GeoNum3], [GeoNum4], [GeoNum5], [GeoNum6], [GeoNum7], [GeoNum8], [GeoNum9], [GeoNum10], [GeoNum11], [GeoNum12], [GeoNum13], [GeoNum14], [GeoNum15], [GeoNum16], [GeoNum17], [GeoNum18], [GeoNum19], [GeoNum20], [Version])
    SELECT @pNewOrdernum, [GeoNum1], [GeoNum2], [GeoNum3], [GeoNum4], [GeoNum5], [GeoNum6], [GeoNum7], [GeoNum8], [GeoNum9], [GeoNum10], [GeoNum11], [GeoNum12], [GeoNum13], [GeoNum14], [GeoNum15], [GeoNum16], [GeoNum17], [GeoNum18], [GeoNum19], [GeoNum20], [Version]
    FROM [dbo].[Geometrie] WHERE [ORDERNUM] = @pOrigOrdernum
END
GO

-- Kopiert einen Arbeitsgang (Zeile in PLANDATA); der neue CALLINDEX wird in @pNewCallindex zurückgegeben.
CREATE PROCEDURE [dbo].[CopyPlandataEntry] @pUseNewCallNum bit, @pNewCallNum int, @pCallindex int, @pUseNewOrdernum bit, @pNewOrdernum nvarchar(32), @pNewCallindex int OUTPUT, @pUseSAF bit AS
BEGIN
    DECLARE @Ordernum nvarchar(32)
    DECLARE @CallNum smallint
    SELECT @Ordernum = [ORDERNUM] FROM [dbo].[PLANDATA] WHERE [CALLINDEX] = @pCallindex
    SELECT @CallNum = [CallNum] FROM [dbo].[PLANDATA] WHERE [CALLINDEX] = @pCallindex
    IF @pUseNewOrdernum = 1
    BEGIN
        SET @Ordernum = @pNewOrdernum
    END
    IF @pUseNewCallNum = 1
    BEGIN
        SET @CallNum = @pNewCallNum
    END

    INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [CallNum], [VTTERMNUM], [PIECESTEP], [COMPLETIONDATE], [COMPLETIONTIME], [PRODUCTIONBONUS], [PRODSTARTDATE], [PRODSTARTTIME], [STEPSHEETNUM], [STEPSTATUS], [IDENT], [PlanStatus], [DeliverdateStep], [OrderStep], [DeliverYearStep], [StepGravity], [StepSheetIndex], [StepComment], [StepIstGravity], [UserID], [ActiveTerm], [BMittel], [BMittelAlt], [Tool], [QSSachnummer], [ErrPiece], [PlanAP], [ZustandPlan], [ReihenfolgePlan], [Ueberlappung], [PPSFeld1], [PPSFeld2], [PPSFeld3], [Release], [Productiontime], [PrepareTime], [PrepareBonus], [ProdEndDate], [EraseMark], [LoginMark], [PosNum], [NOT_FOR_PLAN], [Verzoegerung], [PLANUNGSNUMMERAktiv], [StepCommentLevel], [PPSFeld4], [PPSFeld5], [ResourceGroup], [NoUpdateTrigger], [WKZLocked], [ProdTimeOpt], [PrepareTimeOpt], [InterruptTimeOpt], [CalcProdTime], [CalcPrepareTime], [CalcInterruptTime], [ManufactBasePieces], [ManufactBasePiecesProdTime], [ManufactBasePiecesInterruptTime], [ManufactPrepareTime], [ManufactInterruptTime], [InBearbeitung], [BasisPlanmenge], [TraceabiltityLabelPrint], [DateOfCreation], [LastUpdated], [ID_ImportProtocol], [ReworkPieces], [CheckQS])
    SELECT @Ordernum, @CallNum, [VTTERMNUM], [PIECESTEP], [COMPLETIONDATE], [COMPLETIONTIME], [PRODUCTIONBONUS], [PRODSTARTDATE], [PRODSTARTTIME], [STEPSHEETNUM], [STEPSTATUS], [IDENT], [PlanStatus], [DeliverdateStep], [OrderStep], [DeliverYearStep], [StepGravity], [StepSheetIndex], [StepComment], [StepIstGravity], [UserID], [ActiveTerm], [BMittel], [BMittelAlt], [Tool], [QSSachnummer], [ErrPiece], [PlanAP], [ZustandPlan], [ReihenfolgePlan], [Ueberlappung], [PPSFeld1], [PPSFeld2], [PPSFeld3], [Release], [Productiontime], [PrepareTime], [PrepareBonus], [ProdEndDate], [EraseMark], [LoginMark], [PosNum], [NOT_FOR_PLAN], [Verzoegerung], [PLANUNGSNUMMERAktiv], [StepCommentLevel], [PPSFeld4], [PPSFeld5], [ResourceGroup], [NoUpdateTrigger], [WKZLocked], [ProdTimeOpt], [PrepareTimeOpt], [InterruptTimeOpt], [CalcProdTime], [CalcPrepareTime], [CalcInterruptTime], [ManufactBasePieces], [ManufactBasePiecesProdTime], [ManufactBasePiecesInterruptTime], [ManufactPrepareTime], [ManufactInterruptTime], [InBearbeitung], [BasisPlanmenge], [TraceabiltityLabelPrint], [DateOfCreation], [LastUpdated], [ID_ImportProtocol], [ReworkPieces], [CheckQS]
    FROM [dbo].[PLANDATA] WHERE [CALLINDEX] = @pCallindex

    SET @pNewCallindex = SCOPE_IDENTITY()
END
GO

-- Legt einen Arbeitsgang des Auftrags nach der Vorlage des Artikelarbeitsgangs (DefOrderStep) an.
CREATE PROCEDURE [dbo].[CreatePlandataEntryFromArticle] @orderNumber varchar(32), @articleNumber varchar(50), @orderStep smallint, @callNumber smallint, @positionNumber smallint, @deliveryDate varchar(10) AS
BEGIN
    DECLARE @VTTermNum smallint
    DECLARE @PosNum smallint
    DECLARE @Pieces decimal(18,4)
    SELECT @VTTermNum = [VTTermNum] FROM [dbo].[Zuordnung_Workstation_Arbeitsgang] WHERE [OrderStep] = @orderStep
    -- ohne zugeordneten Arbeitsplatz wird der Arbeitsgang mit VTTERMNUM 0 angelegt
    IF @VTTermNum IS NULL
    BEGIN
        SET @VTTermNum = 0
    END
    SELECT @Pieces = [ORDERPIECE] FROM [dbo].[Commision] WHERE [ORDERNUM] = @orderNumber
    -- -1 steht für "keine Position"
    IF @positionNumber <> -1
    BEGIN
        SET @PosNum = @positionNumber
    END

    -- der neue Arbeitsgang ist unbearbeitet (STEPSTATUS 0)
    INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum], [STEPSTATUS], [PIECESTEP], [PRODUCTIONBONUS], [STEPSHEETNUM], [StepSheetIndex], [StepComment], [BMittel], [BMittelAlt], [Tool], [QSSachnummer], [PlanAP], [PPSFeld1], [PPSFeld2], [PPSFeld3], [Productiontime], [PrepareTime], [PrepareBonus], [PPSFeld4], [PPSFeld5], [ResourceGroup], [ProdTimeOpt], [PrepareTimeOpt], [InterruptTimeOpt], [ManufactBasePieces], [ManufactBasePiecesProdTime], [ManufactBasePiecesInterruptTime], [ManufactPrepareTime], [ManufactInterruptTime], [CheckQS])
    SELECT @orderNumber, @VTTermNum, [CallNum], [OrderStep], @PosNum, 0, @Pieces, [PRODUCTIONBONUS], [StepSheetNum], [StepSheetIndex], [StepComment], [BMittel], [BMittelAlt], [Tool], [QSSachnummer], [PlanAP], [PPSFeld1], [PPSFeld2], [PPSFeld3], [PRODUCTIONTIME], [PREPARETIME], [PREPAREBONUS], [PPSFeld4], [PPSFeld5], [ResourceGroup], [ProdTimeOpt], [PrepareTimeOpt], [InterruptTimeOpt], [ManufactBasePieces], [ManufactBasePiecesProdTime], [ManufactBasePiecesInterruptTime], [ManufactPrepareTime], [ManufactInterruptTime], [CheckQS]
    FROM [dbo].[DefOrderStep] WHERE [PARTNUM] = @articleNumber AND [OrderStep] = @orderStep AND [CallNum] = @callNumber
END
GO

-- Berechnet das Artikelgewicht (kg) aus Durchmesser und Länge (mm) und der Dichte des Materials (g/cm³).
CREATE PROCEDURE [dbo].[UpdateArtikelGewicht] @Suchnummer varchar(50) AS
BEGIN
    DECLARE @Counter int
    DECLARE @Durchmesser decimal(18,4)
    DECLARE @Laenge decimal(18,4)
    DECLARE @Dichte decimal(18,4)
    SELECT @Counter = [Counter] FROM [dbo].[Artikel] WHERE [PARTNUM] = @Suchnummer
    SELECT @Durchmesser = [Diameter] FROM [dbo].[Artikel] WHERE [PARTNUM] = @Suchnummer
    SELECT @Laenge = [MatLength] FROM [dbo].[Artikel] WHERE [PARTNUM] = @Suchnummer
    SELECT @Dichte = [Specgravity] FROM [dbo].[Material] WHERE [Counter] = @Counter

    UPDATE [dbo].[Artikel] SET [Artikelgewicht] = @Durchmesser * @Durchmesser * 0.785398 * @Laenge * @Dichte / 1000000
    WHERE [PARTNUM] = @Suchnummer
END
GO

-- Laufzeit (Sekunden) einer Ressource bis zum angegebenen Zeitpunkt: Summe der Produktionszeiten ihrer Buchungssätze.
CREATE FUNCTION [RM].[CalcLaufzeit](@Zeitpunkt datetime, @ID_Ressource int) RETURNS int AS
BEGIN
    DECLARE @Laufzeit int
    SELECT @Laufzeit = SUM(bsp.[ZeitInProduktion])
    FROM [RM].[Buchungssatz_Produktion] AS bsp
    JOIN [RM].[Zuordnung_Buchungssatz_Ressource] AS zbr ON zbr.[ID_Buchungssatz_Prod] = bsp.[ID]
    WHERE zbr.[ID_Ressource] = @ID_Ressource AND bsp.[Start] < @Zeitpunkt
    RETURN @Laufzeit
END
GO
