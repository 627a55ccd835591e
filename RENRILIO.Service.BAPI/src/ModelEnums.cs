using System;

namespace Renrilio.Model
{
    // ID-Werte von Zählertypen ([RM].Ressource_Menge.ID_CounterType)
    public enum CounterType
    {
        Cycle = 5
    }

    // ID-Werte von Wartungstypen ([RM.WARTUNG].Wartungstyp, Wartungsintervall.ID_Typ)
    public enum WearControlType
    {
        Cycle = 1,
        Free = 2,
        Date = 3,
        Piecess = 4,
        Runtime = 8
    }

    // ID-Werte von Instandhaltungsauftragsarten ([RM.WARTUNG].InstandhaltungsauftragsTyp)
    public enum MaintenanceType
    {
        iaMaintenanceTask = 1,
        iaPreventiveMaintenance = 2
    }

    // ID-Werte von Ressourcenstatus ([RM].Status)
    public enum RessourceState
    {
        running = 2
    }

    // ID-Werte von abgeschlossenen Instandhaltungsauftragsstatus ([RM.WARTUNG].InstandhaltungsauftragsStatus)
    public enum OrderState
    {
        Completed = 4,
        finished = 7,
        Repealed = 10
    }
}
