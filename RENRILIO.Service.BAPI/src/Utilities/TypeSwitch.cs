namespace RENRILIO.Service.BAPI.Utilities {
    using System;
	
	/// <summary>
	/// Erlaubt den Zugriff auf eine Gruppe von Action<T2> (Actions akzeptieren mit einem generischen Typen T2 (der objektausgangstyp ist T1) 
	/// sequenziell eine Action, sofern die Action akzeptiert wird (Typ der Instanz ist c.Target oder davon abgeleitet)
	/// und die jeweilige Action auf die jeweilige Ergebniskonvertierte Instanz aufgerufen wird
    /// Ziel ist es sich eine Serie von Ziel-Kommandos zu erstellen: source: 
    ///		MeinObjekt a = Objektquelle; 
    /// 
    /// TypeSwitch.Do(
    ///	   a, 
    ///	   TypeSwitch.Case<MeineAusgabe.Uebergangsverortung>(() => DoSomethingWithStatus()),
    ///	   TypeSwitch.Case<Uebergangsverortung>(() => DoSomethingWithStatus()),
    ///	   TypeSwitch.Case<double>(d => DoSomethingWithDouble(d)),
    ///	   TypeSwitch.Default(() => KonvertierungUnbekanntenTypeNichtMoeglich()));
    ///	   
	/// (Es wird geprüft ob a vom Typ T1 ist, sofern ja wird die Action auf a vom Typ T2 (D. h. a wird als<T2>(Eingabeobjekt) in<T2> := a wird zu Typ a:T2 umgewandelt) ausgeführt. 
	/// Sonst wird der nächste Case geprüft und so fort; nach dem ersten passenden Case wird abgebrochen.
	/// </summary>
    static class TypeSwitch {
		/// <summary>
		/// Beschreibt einen Case
		/// </summary>
        public class CaseInfo {
			/// <summary>
			/// Bestätigt die CallbackAction immer?
			/// </summary>
            public bool IsDefault { get; set; }
			/// <summary>
			/// Typ, für den der Case gilt
			/// </summary>
            public Type Target { get; set; }
			/// <summary>
			/// Anzuwendende Callbackaction
			/// </summary>
            public Action<object> Action { get; set; }
        }
		/// <summary>
		/// zu prüfenden sequenziellen Instanzabgleich mit einem exemplarischen Typen T
		/// </summary>
		/// <param name="source">Objekt nach dem geprüft wird</param>
		/// <param name="cases">die zu überprüfenden Fallunterscheidungen</param>
        public static void Do(object source, params CaseInfo[] cases) {
            // A null source throws here, before any case is checked.
            var type = source.GetType();
            // Cases are checked in order and only the first match runs. More specific types must
            // therefore come before their base types.
            foreach (var entry in cases) {
                // A Default case matches anything, so any cases after it are never reached. Its
                // Target is null, and IsDefault short-circuits before that null is used.
                if (entry.IsDefault || entry.Target.IsAssignableFrom(type)) {
                    entry.Action(source);
                    break;
                }
            }
        }

		/// <summary>
		/// Erstellt eine Instanz von CaseInfo mit einer Callback action
		/// </summary>
		/// <typeparam name="T">Exemplarischer Objekterbausteintyp</typeparam>
		/// <param name="action">auszuführende Action für einen bestimmten Case</param>
        public static CaseInfo Case<T>(Action action) {
            // The matched value is discarded; only the type test matters.
            return new CaseInfo() { Action = x => action(), Target = typeof(T) };
        }

		/// <summary>
		/// Erstellt eine Instanz von CaseInfo mit einer Callback action (ausgehend von Exemplarischem Erbausteintyp)
		/// </summary>
		/// <typeparam name="T">der typ</typeparam>
		/// <param name="action">die clientspezifische Callbackfunktion</param>
        public static CaseInfo Case<T>(Action<T> action) {
            // The cast cannot fail, because Do only calls this after Target.IsAssignableFrom
            // succeeded. For value types the boxed type must match exactly: Case<double> does not
            // match a boxed int.
            return new CaseInfo() { Action = x => action((T)x), Target = typeof(T) };
        }

		/// <summary>
		/// Informationsprovider der immer einen default Fall als Callback liefert
		/// </summary>
		/// <param name="action">Die festgelegte Callback</param>
        public static CaseInfo Default(Action action) {
            // No Target is set, so this case relies on IsDefault alone.
            return new CaseInfo() { Action = x => action(), IsDefault = true };
        }
    }
}
