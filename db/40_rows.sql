-- Feste Zeilen, die der Code über ihren Wert anspricht (Parameter, Status, Typen).

-- Parameter (getParameterValue / Parameter.Where(Sektor, Eintrag))
INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert]) VALUES (0, N'FLS_Daten', N'ShowCommentInArgList', N'0')
INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert]) VALUES (0, N'Kaufteile', N'Export', N'0')
INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert]) VALUES (0, N'MoreUser', N'Aktive', N'0')
INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert]) VALUES (0, N'Buchungssaetze', N'InsertMode', N'OneUser')
GO

-- Einheit 0 wird immer als Bezugseinheit angeboten
SET IDENTITY_INSERT [PDE].[Einheit] ON
INSERT INTO [PDE].[Einheit] ([ID], [Einheit]) VALUES (0, N'-')
SET IDENTITY_INSERT [PDE].[Einheit] OFF
GO

-- Messwerttyp 1 = Istwert (MesswertIst), alle anderen Typen = Sollwert (MesswertSoll)
SET IDENTITY_INSERT [PDE].[MesswertTyp] ON
INSERT INTO [PDE].[MesswertTyp] ([ID], [Kommentar]) VALUES (1, N'Istwert')
SET IDENTITY_INSERT [PDE].[MesswertTyp] OFF
GO

-- Ressourcenstatus (ResourceStateIDs, RessourceState)
SET IDENTITY_INSERT [RM].[Status] ON
INSERT INTO [RM].[Status] ([ID], [Name], [Systemstatus]) VALUES (1, N'Frei', 1)
INSERT INTO [RM].[Status] ([ID], [Name], [Systemstatus]) VALUES (2, N'Belegt', 1)
SET IDENTITY_INSERT [RM].[Status] OFF
GO

-- Status der Instandhaltungsaufträge (MaintenanceTaskState, OrderState)
SET IDENTITY_INSERT [RM.WARTUNG].[InstandhaltungsauftragsStatus] ON
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (4, N'Abgeschlossen')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (5, N'In Bearbeitung')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (6, N'Frei')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (7, N'Erstellt')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (8, N'Vorschau')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (9, N'Aktiv')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsStatus] ([ID], [Name]) VALUES (10, N'Unbearbeitet')
SET IDENTITY_INSERT [RM.WARTUNG].[InstandhaltungsauftragsStatus] OFF
GO

-- Arten der Instandhaltungsaufträge (MaintenanceTaskType, MaintenanceType)
SET IDENTITY_INSERT [RM.WARTUNG].[InstandhaltungsauftragsTyp] ON
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsTyp] ([ID], [Name]) VALUES (1, N'Reparatur')
INSERT INTO [RM.WARTUNG].[InstandhaltungsauftragsTyp] ([ID], [Name]) VALUES (2, N'Wartung')
SET IDENTITY_INSERT [RM.WARTUNG].[InstandhaltungsauftragsTyp] OFF
GO

-- Wartungstypen der Wartungsintervalle (MachineCareType, WearControlType)
SET IDENTITY_INSERT [RM.WARTUNG].[Wartungstyp] ON
INSERT INTO [RM.WARTUNG].[Wartungstyp] ([ID], [Name]) VALUES (1, N'Takte')
INSERT INTO [RM.WARTUNG].[Wartungstyp] ([ID], [Name]) VALUES (2, N'Frei')
INSERT INTO [RM.WARTUNG].[Wartungstyp] ([ID], [Name]) VALUES (3, N'Termin')
INSERT INTO [RM.WARTUNG].[Wartungstyp] ([ID], [Name]) VALUES (4, N'Stückzahl')
INSERT INTO [RM.WARTUNG].[Wartungstyp] ([ID], [Name]) VALUES (8, N'Laufzeit')
SET IDENTITY_INSERT [RM.WARTUNG].[Wartungstyp] OFF
GO

-- Feiertage (TimeData.isHoliday liefert diese IDs, Kal_Feiertages_Eintraege verweist darauf)
SET IDENTITY_INSERT [dbo].[Kal_Feiertage] ON
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (1, N'Neujahr', 1)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (2, N'Dreikönigstag', 2)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (3, N'Faschingsdienstag', 3)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (4, N'Karfreitag', 4)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (5, N'Ostersonntag', 5)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (6, N'Ostermontag', 6)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (7, N'Tag der Arbeit', 7)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (8, N'Christi Himmelfahrt', 8)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (9, N'Pfingstsonntag', 9)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (10, N'Pfingstmontag', 10)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (11, N'Fronleichnam', 11)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (12, N'Maria Himmelfahrt', 12)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (13, N'Tag der Deutschen Einheit', 13)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (14, N'Allerheiligen', 14)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (15, N'Busstag', 15)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (16, N'Weihnachten 1. Tag', 16)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (17, N'Weihnachten 2. Tag', 17)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (19, N'Reformationstag', 19)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (20, N'Heiligabend', 20)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (21, N'Silvester', 21)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (22, N'Weiberfastnacht', 22)
INSERT INTO [dbo].[Kal_Feiertage] ([ID_Feiertag], [Bezeichnung], [Sortierung]) VALUES (23, N'Rosenmontag', 23)
SET IDENTITY_INSERT [dbo].[Kal_Feiertage] OFF
GO
