/*
 * Switches the main window's user interface between five languages chosen by a short code. It
 * first refreshes every open child window held in Form_table, where a name starting with "a" marks
 * a Form_graf and any other name marks a Form_Table, and each kind gets its own refresh call. It
 * then rewrites the caption of the same set of menu items on this form and overwrites the shared
 * labels array with the chosen language's messages. The labels array is filled by position, so a
 * given index holds the same message in every language. Finally the chosen language's own menu
 * entry receives the OK resource image as a marker.
 */
using DrawingColor = System.Drawing.Color;
using Microsoft.VisualBasic;
using System;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Resources;
using System.Data.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using Aladdin.HASP;
using System.Windows.Media;
using System.Windows.Forms;
using System.Media;
using System.Windows.Media.Animation;
namespace FenviRa
{
    public partial class Main: Form
    {

        /// <summary>
        /// Accepts the codes "CZ", "EN", "DE", "PL" and "RJ". A switch on a string compares exactly
        /// and is case-sensitive, so "en", "RU" or any other value matches no section and leaves
        /// menu captions, labels and menu images exactly as they were. The child windows in
        /// Form_table are still refreshed in that case, because their loop runs before the switch.
        /// Nothing is returned and an unknown code raises no error.
        /// </summary>
        private void setLanguage(string language)
        {
            // Visits every slot of Form_table, including empty ones. Form_table itself must not be
            // null, or reading Length throws before any window or menu is touched.
            for (int i = 0; i < Form_table.Length; i++)
            {
                // Both tests skip null slots. A window whose Name does not begin with lowercase
                // "a" is cast directly to Form_Table and asked to Reload. A direct cast throws
                // InvalidCastException when the object is of another type, which would end the
                // method here and leave all menus and labels in the previous language.
                if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a")) ((Form_Table)Form_table[i]).Reload();
                // This is the exact complement of the test above, so each non-null window gets
                // exactly one of the two calls. The single-argument StartsWith is case-sensitive,
                // so a name beginning with "A" takes the Reload branch instead. A matching window
                // is treated as a Form_graf and receives its own parameterless setLanguage call.
                if (Form_table[i] != null && Form_table[i].Name.StartsWith("a")) ((Form_graf)Form_table[i]).setLanguage();
            }
            // Each section below follows one pattern: it sets the Text of the same 40 menu items
            // in the same order, builds a 63-entry texts array, copies that array into labels, and
            // marks its own language entry with the OK image. The sections differ only in the
            // strings they use.
            switch (language)
            {
                // Czech. The braces around each case body give it its own scope. C# treats a whole
                // switch block as one declaration space, so without these braces the second
                // string[] texts declaration would clash with the first and the file would not
                // compile.
                case "CZ":
                    {
                        // The top-level menu captions come first, followed by the submenu items.
                        // Each assignment touches a separate item, so their order has no effect on
                        // the result.
                        this.fileToolStripMenuItem.Text = "Soubor";
                        this.languageToolStripMenuItem.Text = "Jazyk";
                        this.viewToolStripMenuItem.Text = "Zobrazení";
                        this.windowsToolStripMenuItem.Text = "Okno";
                        this.connectionToolStripMenuItem.Text = "Připojení";
                        this.toolsToolStripMenuItem.Text = "Nástroje";
                        this.helpToolStripMenuItem.Text = "Nápověda";
                        this.ToolStripMenuItem_Serial.Text = "Sériový port";
                        this.ToolStripMenuItem_Bluetooth.Text = "Bluetooth";
                        this.fontToolStripMenuItem.Text = "Písmo";
                        this.smallToolStripMenuItem.Text = "Malé";
                        this.standardToolStripMenuItem.Text = "Normální";
                        this.bigToolStripMenuItem.Text = "Velké";
                        this.biggerToolStripMenuItem.Text = "Větší";
                        this.gigantToolStripMenuItem.Text = "Obrovské";
                        this.loadParametresToolStripMenuItem.Text = "Načti parametry";
                        this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Zapiš parametry do zařízení";
                        this.saveParametresToolStripMenuItem.Text = "Ulož parametry";
                        this.loadSWKeyToolStripMenuItem.Text = "Načti SW klíč";
                        this.saveSWKeyToolStripMenuItem.Text = "Ulož SW klíč";
                        this.importDatasemToolStripMenuItem.Text = "Import databáze";
                        this.exitToolStripMenuItem.Text = "Konec";
                        this.cascadeToolStripMenuItem.Text = "Kaskáda";
                        this.horizontalyToolStripMenuItem.Text = "Zarovnej horizontálně";
                        this.tileVerticallyToolStripMenuItem.Text = "Zarovnej vertikálně";
                        this.minimizeAllToolStripMenuItem.Text = "Minimalizuj";
                        // In every language, the field named arrangeMinimalizedToolStripMenuItem
                        // receives the automatic column width caption. Go by the caption rather
                        // than the field name when working out what the user sees.
                        this.arrangeMinimalizedToolStripMenuItem.Text = "Automatická šířka sloupců";  
                        this.closeAllToolStripMenuItem.Text = "Zavři vše";
                        this.aboutToolStripMenuItem.Text = "O aplikaci";
                        this.confirmChangeToolStripMenuItem.Text = "Vyžadovat potvrzení";
                        this.withRestrictionToolStripMenuItem.Text = "S omezením";
                        this.controlUnitExchangeToolStripMenuItem.Text = "Výměna řídicí jednotky";
                        this.setSWKeyToolStripMenuItem.Text = "Nastav SW klíč";
                        this.openAllToolStripMenuItem.Text = "Otevři vše";
                        this.tabControlToolStripMenuItem.Text = "Ovládání záložkou";
                        // Only Text is changed in this block. The Checked, Enabled and Image
                        // properties of this item and of every other item keep their current
                        // values, except for the one language entry marked at the end of the case.
                        this.sWKeyActiveToolStripMenuItem.Text = "SW klíč aktivní";
                        this.clearViewMemoryToolStripMenuItem.Text = "Vymazat zobrazovací paměť";
                        this.cteniZalohyToolStripMenuItem.Text = "Čtení zálohy";
                        this.aktualizovatToolStripMenuItem.Text = "Aktualizovat"; 
                        this.zobrazitToolStripMenuItem.Text = "Zobrazovat";                    
                        // Holds the message strings in a fixed order that all five languages
                        // share. Index 0 is the notification caption, 4 and 45 both hold the word
                        // for error, 26 and 46 both hold the word for warning, and 62 asks the
                        // user to obtain a newer database. Index 18 is the same fixed word in all
                        // five lists. Entries containing \n break onto two lines wherever they are
                        // shown. Entries 23 and 57 end with a colon and a space, so a value can
                        // follow directly.
                        string[] texts =
                        {
                            "Upozornění",
                            "Změnit hodnotu?",
                            "Hotovo",
                            "Parametry úspěšně uloženy!",
                            "Chyba",
                            "Nepřipojená databáze!",
                            "Načti parametry",
                            "Soubor nenalezen!",
                            "Databáze nenalezena!",
                            "Nahrávání parametrů",
                            "Nejprve připojte zařízení!",
                            "Import databáze",
                            "Ukládání parametrů",
                            "Úspěšné importování databáze!",
                            "Chyba při importování databáze!",
                            "Databáze již existuje!",
                            "Zařízení bylo odpojeno!",
                            "Uživatel",
                            "TORDAREX",
                            "Výrobce",
                            "Servis",
                            "SW klíč",
                            "Chyba při načtení SW klíče!",
                            "SW klíč je určen pro databázi: ",
                            "Platnost klíče vypršela!",
                            "Čas počítače není aktuální!",
                            "Varování",
                            "Nesprávné zařízení!",
                            "Nesprávná řídící jednotka!",
                            "Není připojeno žádné zařízení!",
                            "Byl načten neoriginální klíč!",
                            "Neaktuální verze databáze, \nSW klíč je deaktivován.",
                            "Parametr nenalezen, přesto provést zápis parametrů?",
                            "Zápis zrušen",
                            "HW klíč byl odpojen!",
                            "Neaktuální verze .par souboru, \nSW klíč je deaktivován.",
                            "Načti SW klíč",
                            "Nejprve odpojit sériový port!",
                            "Nejprve odpojit Bluetooth!",
                            "Bluetooth není k dispozici!",
                            "Zvolená cesta není přístupná!",
                            "Chcete ukončit prohlížení parametrů?",
                            "Chcete ukončit nastavovací režim?",
                            "Nesouhlasí verze databáze, \nSW klíč je deaktivován.",
                            "PARAMETRY",
                            "Chyba",
                            "Varování",
                            "Chyba při ukládání parametrů, \nopakujte prosím operaci.",
                            "Operaci nelze provést, načtěte \nparametry, nebo připojte zařízení!",
                            "Parametry byly úspěšně načteny!",
                            "Chyba při nahrávání parametrů, \n zařízení bylo odpojeno!",
                            "Chyba při ukládání parametrů, \n zařízení bylo odpojeno!",
                            "Chyba při ukládání souboru!",
                            "Úspěšný zápis parametrů!",
                            "Soubor je poškozen!",
                            "Kontrolní součet nebyl nalezen!",
                            "Chybná hodnota kontrolního součtu!\nParametry mohou být poškozeny.",
                            "Parametry jsou určeny pro jiné zařízení!\nVerze databáze parametrů: ",
                            "Parametry nelze uložit!\nPřipojte zařízení, nebo načtěte parametry.",
                            "Zařízení nebylo nalezeno!",
                            "Nesouhlasí označení databáze \na jméno *.mdb souboru!",
                            "Zařízení bylo odpojeno, připojit znovu?",
                            "Vyžádejte si od výrobce novou verzi databáze."
                        };
                        // Copies the strings one by one into the existing labels array instead of
                        // assigning a new array, so every reference to that array sees the new
                        // language at once. labels must be non-null and hold at least 63 slots;
                        // otherwise an exception stops the method after the menus have already
                        // been translated. Any slots after index 62 keep their old text.
                        for (int i = 0; i < texts.Length; i++) labels[i] = texts[i];
                        // Gives the Czech entry the OK resource image. This method does not clear
                        // the image on the other four language entries, so an entry marked by an
                        // earlier call stays marked as far as this method is concerned.
                        this.českyToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                    // Ends the Czech section. C# does not let control fall from one case section
                    // into the next, so every section ends with a break.
                    break;

                // English. The 40 menu assignments match the Czech block item for item. An item
                // added to only one section would keep the caption of whichever language last set
                // it when the user switches to any other language.
                case "EN":
                    {
                        this.fileToolStripMenuItem.Text = "File";
                        this.languageToolStripMenuItem.Text = "Language";
                        this.viewToolStripMenuItem.Text = "View";
                        this.windowsToolStripMenuItem.Text = "Window";
                        this.connectionToolStripMenuItem.Text = "Connection";
                        this.toolsToolStripMenuItem.Text = "Tools";
                        this.helpToolStripMenuItem.Text = "Help";
                        this.ToolStripMenuItem_Serial.Text = "Serial port";
                        this.ToolStripMenuItem_Bluetooth.Text = "Bluetooth";      
                        this.fontToolStripMenuItem.Text = "Font";
                        this.smallToolStripMenuItem.Text = "Small";
                        this.standardToolStripMenuItem.Text = "Standard";
                        this.bigToolStripMenuItem.Text = "Big";
                        this.biggerToolStripMenuItem.Text = "Bigger";
                        this.gigantToolStripMenuItem.Text = "Gigant";
                        this.loadParametresToolStripMenuItem.Text = "Load parametres";
                        this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Upload parametres";
                        this.saveParametresToolStripMenuItem.Text = "Save parametres";
                        this.loadSWKeyToolStripMenuItem.Text = "Load SW key";
                        this.saveSWKeyToolStripMenuItem.Text = "Save SW key";
                        this.importDatasemToolStripMenuItem.Text = "Import database";
                        this.exitToolStripMenuItem.Text = "Exit";
                        this.cascadeToolStripMenuItem.Text = "Cascade";
                        this.horizontalyToolStripMenuItem.Text = "Tile horizontally";
                        this.tileVerticallyToolStripMenuItem.Text = "Tile vertically";
                        this.minimizeAllToolStripMenuItem.Text = "Minimize all";
                        this.arrangeMinimalizedToolStripMenuItem.Text = "Automatic column width";
                        this.closeAllToolStripMenuItem.Text = "Close all";
                        this.aboutToolStripMenuItem.Text = "About";
                        this.confirmChangeToolStripMenuItem.Text = "Confirm change";
                        this.withRestrictionToolStripMenuItem.Text = "With restrictions";
                        this.controlUnitExchangeToolStripMenuItem.Text = "Control unit replacement";
                        this.setSWKeyToolStripMenuItem.Text = "Set SW key";
                        this.openAllToolStripMenuItem.Text = "Open all";
                        this.tabControlToolStripMenuItem.Text = "Tab control";
                        this.sWKeyActiveToolStripMenuItem.Text = "SW key active";
                        this.clearViewMemoryToolStripMenuItem.Text = "Clear Display Memory";
                        this.cteniZalohyToolStripMenuItem.Text = "Read Backup";
                        this.aktualizovatToolStripMenuItem.Text = "Update";      
                        this.zobrazitToolStripMenuItem.Text = "Display";
                        // English messages at the same 63 positions as the Czech list. For
                        // example, index 1 is the change-confirmation question, 32 asks whether to
                        // write the parameters even though one was not found, and 61 asks whether
                        // to reconnect a disconnected device.
                        string[] texts =
                        {
                            "Notification",
                            "Change value?",
                            "Completed",
                            "Parameters save successfuly!",
                            "Error",
                            "Database not connected!",
                            "Load parameters",
                            "File not found!",
                            "Database not found!",
                            "Upload parameters",
                            "Connect devices first!",
                            "Import databse",
                            "Save parametres",
                            "Successful database import!",
                            "Error importing database!",
                            "Database already exists!",
                            "Device disconnected!",
                            "User",
                            "TORDAREX",
                            "Producer",
                            "Service",
                            "SW key",
                            "Error loading key!",
                            "The SW key is intended for the database: ",
                            "The key has expired!",
                            "Computer time is out of date!",
                            "Warning",
                            "Wrong device!",
                            "Wrong control unit!",
                            "No device connected!",
                            "Non-genuine key loaded!",
                            "Outdated version of the database, \nSW key is deactivated.",
                            "Parameter not found, write parameters anyway?",
                            "Write canceled",
                            "The HW key has been disconnected!",
                            "Outdated version of the .par file, \nSW key is deactivated.",
                            "Load SW key",
                            "First disconnect the serial port!",
                            "First disconnect the Bluetooth!",
                            "Bluetooth is not available!",
                            "The selected path is not accessible!",
                            "Do you want to stop viewing the parameters?",
                            "Do you want to exit the set mode?",
                            "Database version does not match, \nSW key is deactivated.",
                            "PARAMETERS",
                            "Error",
                            "Warning",
                            "Error saving parametres, \nplease try again.",
                            "The operation cannot be performed, \nload the parameters, or connect the device!",
                            "Parameters loaded successfully!",
                            "Error loading parameters, \ndevice disconnected!",
                            "Error saving parameters, \ndevice disconnected!",
                            "Error during file save!",
                            "Successful write of parameters!",
                            "The file is corrupted!",
                            "Checksum not found!",
                            "Invalid checksum value!\nParameters may be corrupted.",
                            "Parameters are intended for another device!\nParameter database version: ",
                            "Cannot save parameters!\nConnect device or load parameters.",
                            "Device not found!",
                            "Database label and *.mdb \nfile name do not match!",
                            "Device was disconnected, reconnect?",
                            "Request a new version of the database from the manufacturer."
                        };
                        // Uses the same positional copy as the Czech section. This list also has
                        // 63 entries, so exactly labels[0] through labels[62] are replaced.
                        for (int i = 0; i < texts.Length; i++) labels[i] = texts[i];
                        // Marks the English entry. As in the Czech case, a marker set earlier on
                        // another language entry is not removed here.
                        this.englishToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                    break;

                // German. The message list must keep the shared order. Inserting or removing an
                // entry here alone would shift every later index for German only, so the same
                // index would show different content depending on the active language.
                case "DE":
                    {
                        this.fileToolStripMenuItem.Text = "Datei";
                        this.languageToolStripMenuItem.Text = "Sprache";
                        this.viewToolStripMenuItem.Text = "Ansicht";
                        this.windowsToolStripMenuItem.Text = "Fenster";
                        this.connectionToolStripMenuItem.Text = "Verbindung";
                        this.toolsToolStripMenuItem.Text = "Extras";
                        this.helpToolStripMenuItem.Text = "Hilfe";
                        this.ToolStripMenuItem_Serial.Text = "serielle Schnittstelle";
                        this.ToolStripMenuItem_Bluetooth.Text = "Bluetooth";   
                        this.fontToolStripMenuItem.Text = "Schriftart";
                        this.smallToolStripMenuItem.Text = "Klein";
                        this.standardToolStripMenuItem.Text = "Standard";
                        this.bigToolStripMenuItem.Text = "Groß";
                        this.biggerToolStripMenuItem.Text = "Größer";
                        this.gigantToolStripMenuItem.Text = "Gigant";
                        this.loadParametresToolStripMenuItem.Text = "Parameter laden";
                        this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Parameter hochladen";
                        this.saveParametresToolStripMenuItem.Text = "Parameter speichern";
                        this.loadSWKeyToolStripMenuItem.Text = "Laden Sie den SW-Schlüssel";
                        this.saveSWKeyToolStripMenuItem.Text = "Speichern Sie den SW-Schlüssel";
                        this.importDatasemToolStripMenuItem.Text = "Datenbank importieren";
                        this.exitToolStripMenuItem.Text = "Ausgang";
                        this.cascadeToolStripMenuItem.Text = "Kaskade";
                        this.horizontalyToolStripMenuItem.Text = "Horizontal fliesen";
                        this.tileVerticallyToolStripMenuItem.Text = "Vertikal kacheln";
                        this.minimizeAllToolStripMenuItem.Text = "Minimiere alles";
                        this.arrangeMinimalizedToolStripMenuItem.Text = "Automatische Spaltenbreite";
                        this.closeAllToolStripMenuItem.Text = "Alle schließen";
                        this.aboutToolStripMenuItem.Text = "Über";
                        this.confirmChangeToolStripMenuItem.Text = "Änderung bestätigen";
                        this.withRestrictionToolStripMenuItem.Text = "Mit Einschränkungen";
                        this.controlUnitExchangeToolStripMenuItem.Text = "Austausch der Steuereinheit";
                        this.setSWKeyToolStripMenuItem.Text = "Setze SW-Taste";
                        this.openAllToolStripMenuItem.Text = "Öffne alles";
                        this.tabControlToolStripMenuItem.Text = "Registerkartensteuerung";
                        this.sWKeyActiveToolStripMenuItem.Text = "SW-Taste aktiv";
                        this.clearViewMemoryToolStripMenuItem.Text = "Anzeigespeicher löschen";
                        this.cteniZalohyToolStripMenuItem.Text = "Sicherung lesen";
                        this.aktualizovatToolStripMenuItem.Text = "Aktualisieren";
                        this.zobrazitToolStripMenuItem.Text = "Anzeige";                       
                        // German messages at the same 63 positions. Entries 4 and 45 hold the word
                        // "Error", and entries 26 and 46 hold the word for warning, matching the
                        // duplicated positions in the other lists.
                        string[] texts =
                        {
                            "Benachrichtigung",
                            "Wert ändern?",
                            "Abgeschlossen",
                            "Parameter erfolgreich gespeichert!",
                            "Error",
                            "Datenbank nicht verbunden!",
                            "Parameter laden",
                            "Datei nicht gefunden!",
                            "Datenbank nicht gefunden!",
                            "Parameter hochladen",
                            "Geräte zuerst verbinden!",
                            "Datenbank importieren",
                            "Parameter speichern",
                            "Erfolgreicher Datenbankimport!",
                            "Fehler beim Importieren der Datenbank!",
                            "Datenbank existiert bereits!",
                            "Das Gerät wurde getrennt!",
                            "Nutzer",
                            "TORDAREX",
                            "Hersteller",
                            "Bedienung",
                            "SW-Taste",
                            "Fehler beim Laden des Schlüssels!",
                            "Der SW-Schlüssel ist für die Datenbank vorgesehen: ",
                            "Der Schlüssel ist abgelaufen!",
                            "Computerzeit ist veraltet!",
                            "Warnung",
                            "Falsches Gerät!",
                            "Falsche Steuereinheit!",
                            "Kein Gerät verbunden!",
                            "Nicht echter Schlüssel geladen!",
                            "Veraltete Version der Datenbank, \nSW-Taste ist deaktiviert.",
                            "Parameter nicht gefunden, Parameter trotzdem schreiben?",
                            "Anmeldung storniert",
                            "Der HW-Schlüssel wurde abgezogen!",
                            "Veraltete Version der .par-Datei, \nSW-Schlüssel ist deaktiviert. ",
                            "Laden Sie den SW-Schlüssel",
                            "Trennen Sie zuerst die serielle Schnittstelle!",
                            "Trennen Sie zuerst Bluetooth!",
                            "Bluetooth ist nicht verfügbar!",
                            "Der ausgewählte Pfad ist nicht zugänglich!",
                            "Möchten Sie die Anzeige der Parameter beenden?",
                            "Möchten Sie den Einstellmodus verlassen?",
                            "Datenbankversion passt nicht, \nSW-Schlüssel ist deaktiviert.",
                            "PARAMETER",
                            "Error",
                            "Warnung",
                            "Fehler beim Speichern der Parameter, \nbitte versuchen Sie es erneut.",
                            "Der Vorgang kann nicht ausgeführt werden, \nladen Sie die Parameter oder verbinden Sie das Gerät!",
                            "Parameter erfolgreich geladen!",
                            "Fehler beim Laden der Parameter, \ndas Gerät wurde getrennt! ",
                            "Fehler beim Speichern der Parameter, \ndas Gerät wurde getrennt! ",
                            "Fehler beim Speichern der Datei!",
                            "Erfolgreiches Schreiben der Parameter!",
                            "Die Datei ist beschädigt!",
                            "Prüfsumme nicht gefunden!",
                            "Ungültiger Prüfsummenwert!\nParameter sind möglicherweise beschädigt.",
                            "Parameter sind für ein anderes Gerät bestimmt!\nVersion der Parameterdatenbank: ",
                            "Parameter können nicht gespeichert werden!\nGerät anschließen oder Parameter laden.",
                            "Gerät nicht gefunden!",
                            "Datenbanklabel und Name der *.mdb-Datei\nstimmen nicht überein!",
                            "Gerät wurde getrennt, erneut verbinden?",
                            "Eine neue Version der Datenbank beim Hersteller anfordern."
                        };
                        // Same copy as the other sections; the German list has 63 entries, so it
                        // also fills indices 0 through 62.
                        for (int i = 0; i < texts.Length; i++) labels[i] = texts[i];
                        // Marks the German entry with the OK image and leaves the other language
                        // entries untouched.
                        this.deutscheToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                    break;

                // Polish. The menu captions follow the same field order as the other sections, so
                // all 40 items are overwritten again.
                case "PL":
                    {
                        this.fileToolStripMenuItem.Text = "Plik";
                        this.languageToolStripMenuItem.Text = "Język";
                        this.viewToolStripMenuItem.Text = "Pokaz";
                        this.windowsToolStripMenuItem.Text = "Okno";
                        this.connectionToolStripMenuItem.Text = "Połączenie";
                        this.toolsToolStripMenuItem.Text = "Przybory";
                        this.helpToolStripMenuItem.Text = "Wsparcie";
                        this.ToolStripMenuItem_Serial.Text = "Port szeregowy";
                        this.ToolStripMenuItem_Bluetooth.Text = "Bluetooth";   
                        this.fontToolStripMenuItem.Text = "Czcionka";
                        this.smallToolStripMenuItem.Text = "Mały";
                        this.standardToolStripMenuItem.Text = "Normalna";
                        this.bigToolStripMenuItem.Text = "Duży";
                        this.biggerToolStripMenuItem.Text = "Większy";
                        this.gigantToolStripMenuItem.Text = "olbrzymi";
                        this.loadParametresToolStripMenuItem.Text = "Załaduj parametry";
                        this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Prześlij parametry";
                        this.saveParametresToolStripMenuItem.Text = "Zapisz parametry";
                        this.loadSWKeyToolStripMenuItem.Text = "Wczytaj klucz SW";
                        this.saveSWKeyToolStripMenuItem.Text = "Zapisz klucz SW";
                        this.importDatasemToolStripMenuItem.Text = "Importuj bazę danych";
                        this.exitToolStripMenuItem.Text = "Wyjście";
                        this.cascadeToolStripMenuItem.Text = "Kaskada";
                        this.horizontalyToolStripMenuItem.Text = "Rozłożyć w poziomie";
                        this.tileVerticallyToolStripMenuItem.Text = "Płytka pionowo";
                        this.minimizeAllToolStripMenuItem.Text = "Zminimalizuj wszystko";
                        this.arrangeMinimalizedToolStripMenuItem.Text = "Automatyczna szerokość kolumny";
                        this.closeAllToolStripMenuItem.Text = "Zamknij wszystko";
                        this.aboutToolStripMenuItem.Text = "O aplikacji";
                        this.confirmChangeToolStripMenuItem.Text = "Potwierdź zmianę";
                        this.withRestrictionToolStripMenuItem.Text = "Z ograniczeniami";
                        this.controlUnitExchangeToolStripMenuItem.Text = "wymiana jednostki sterującej";
                        this.setSWKeyToolStripMenuItem.Text = "Ustaw klucz SW";
                        this.openAllToolStripMenuItem.Text = "Otwórz wszystko";
                        this.tabControlToolStripMenuItem.Text = "Kontrolka karty";
                        this.sWKeyActiveToolStripMenuItem.Text = "Klawisz SW aktywny";
                        this.clearViewMemoryToolStripMenuItem.Text = "Wyczyść pamięć wyświetlacza";
                        this.cteniZalohyToolStripMenuItem.Text = "Przeczytaj kopię zapasową";
                        this.aktualizovatToolStripMenuItem.Text = "Aktualizuj";
                        this.zobrazitToolStripMenuItem.Text = "Wyświetlanie";
                        // Polish messages in the shared order. Index 44 is the upper-case
                        // parameters heading in every language, and index 36 repeats the load SW
                        // key caption also used for a menu item.
                        string[] texts =
                        {
                            "Powiadomienie",
                            "Zmiana waluty?",
                            "Zakończony",
                            "Parametry zostały zapisane pomyślnie!",
                            "Błąd",
                            "Baza danych nie jest podłączona!",
                            "Załaduj parametry",
                            "Nie znaleziono pliku!",
                            "Nie znaleziono bazy danych!",
                            "Prześlij parametry",
                            "Najpierw podłącz urządzenia!",
                            "Importuj bazę danych",
                            "Zapisz parametry",
                            "Pomyślny import bazy danych!",
                            "Błąd podczas importowania bazy danych!",
                            "Baza danych już istnieje!",
                            "Urządzenie zostało odłączone!",
                            "Użytkownik",
                            "TORDAREX",
                            "Producent",
                            "Usługa",
                            "Klucz SW",
                            "Błąd podczas ładowania klucza!",
                            "Klucz SW jest przeznaczony do bazy danych: ",
                            "Klucz wygasł!",
                            "Czas komputera jest nieaktualny!",
                            "Ostrzeżenie",
                            "Niewłaściwe urządzenie!",
                            "Niewłaściwa jednostka sterująca!",
                            "Brak podłączonego urządzenia!",
                            "Załadowano nieoryginalny klucz!",
                            "Nieaktualna wersja bazy danych, \nklucz SW jest dezaktywowany.",
                            "Nie znaleziono parametru, mimo to zapisz parametry?",
                            "Anulowana rejestracja",
                            "Klucz sprzętowy został odłączony!",
                            "Nieaktualna wersja pliku .par, \nklucz SW jest dezaktywowany.",
                            "Wczytaj klucz SW",
                            "Najpierw odłącz port szeregowy!",
                            "Najpierw odłącz Bluetooth!",
                            "Bluetooth nie jest dostępny!",
                            "Wybrana ścieżka jest niedostępna!",
                            "Czy chcesz zatrzymać przeglądanie parametrów?",
                            "Czy chcesz wyjść z trybu ustawień?",
                            "Niezgodna wersja bazy danych, \nklucz SW jest dezaktywowany.",
                            "PARAMETRY",
                            "Błąd",
                            "Ostrzeżenie",
                            "Błąd podczas zapisywania parametrów, \nspróbuj ponownie.",
                            "Nie można wykonać operacji, wczytać \nparametrów ani podłączyć urządzenia!",
                            "Pomyślnie załadowano parametry!",
                            "Błąd podczas ładowania parametrów, \nurządzenie zostało odłączone!",
                            "Błąd podczas zapisywania parametrów, \nurządzenie zostało odłączone!",
                            "Błąd zapisu pliku!",
                            "Pomyślny zapis parametrów!",
                            "Plik jest uszkodzony!",
                            "Nie znaleziono sumy kontrolnej!",
                            "Nieprawidłowa wartość sumy kontrolnej!\nParametry mogą być uszkodzone.",
                            "Parametry są przeznaczone dla innego urządzenia!\nWersja bazy danych parametrów: ",
                            "Nie można zapisać parametrów!\nPodłącz urządzenie lub załaduj parametry.",
                            "Nie znaleziono urządzenia!",
                            "Etykieta bazy danych i nazwa pliku\n*.mdb nie pasują do siebie!",
                            "Urządzenie zostało odłączone, podłączyć ponownie?",
                            "Poproś producenta o nową wersję bazy danych."
                        };
                        // Positional copy of the 63 Polish entries into labels, with the same
                        // length precondition as the Czech section.
                        for (int i = 0; i < texts.Length; i++) labels[i] = texts[i];
                        // Marks the Polish entry. The previous language's entry keeps any image it
                        // already had.
                        this.polskieToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                    break;

                // Russian text, selected by the code "RJ" exactly as written. A caller passing
                // "RU" matches no section, so menus and labels would stay unchanged.
                case "RJ":
                    {
                        this.fileToolStripMenuItem.Text = "файл";
                        this.languageToolStripMenuItem.Text = "язык";
                        this.viewToolStripMenuItem.Text = "Дисплей";
                        this.windowsToolStripMenuItem.Text = "Окно";
                        this.connectionToolStripMenuItem.Text = "Подключение";
                        this.toolsToolStripMenuItem.Text = "инструменты";
                        this.helpToolStripMenuItem.Text = "Помогите";
                        this.ToolStripMenuItem_Serial.Text = "Серийный порт";
                        // Unlike the other four sections, this one writes the Bluetooth caption in
                        // Cyrillic rather than reusing the Latin word.
                        this.ToolStripMenuItem_Bluetooth.Text = "блютуз";   
                        this.fontToolStripMenuItem.Text = "шрифт";
                        this.smallToolStripMenuItem.Text = "маленький";
                        this.standardToolStripMenuItem.Text = "нормальный";
                        this.bigToolStripMenuItem.Text = "большой";
                        this.biggerToolStripMenuItem.Text = "больше";
                        this.gigantToolStripMenuItem.Text = "огромный";
                        this.loadParametresToolStripMenuItem.Text = "Параметры нагрузки";
                        this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Параметры загрузки";
                        this.saveParametresToolStripMenuItem.Text = "Сохранить параметры";
                        this.loadSWKeyToolStripMenuItem.Text = "Загрузить ключ SW";
                        this.saveSWKeyToolStripMenuItem.Text = "Сохранить ключ SW";
                        this.importDatasemToolStripMenuItem.Text = "Импортировать базу данных";
                        this.exitToolStripMenuItem.Text = "Выход";
                        this.cascadeToolStripMenuItem.Text = "Каскад";
                        this.horizontalyToolStripMenuItem.Text = "Плитка по горизонтали";
                        this.tileVerticallyToolStripMenuItem.Text = "Плитка вертикально";
                        this.minimizeAllToolStripMenuItem.Text = "Свернуть все";
                        this.arrangeMinimalizedToolStripMenuItem.Text = "Автоматическая ширина столбца";
                        this.closeAllToolStripMenuItem.Text = "Закрыть все";
                        this.aboutToolStripMenuItem.Text = "О приложении";
                        this.confirmChangeToolStripMenuItem.Text = "Подтвердить изменение";
                        this.withRestrictionToolStripMenuItem.Text = "с ограничением";
                        this.controlUnitExchangeToolStripMenuItem.Text = "замена блока управления";
                        this.setSWKeyToolStripMenuItem.Text = "Установить ключ SW";
                        this.openAllToolStripMenuItem.Text = "Открыть все";
                        this.tabControlToolStripMenuItem.Text = "Вкладка";
                        this.sWKeyActiveToolStripMenuItem.Text = "SW ключ активен";
                        this.clearViewMemoryToolStripMenuItem.Text = "Очистить память дисплея";
                        this.cteniZalohyToolStripMenuItem.Text = "Читать резервную копию";
                        this.aktualizovatToolStripMenuItem.Text = "Обновить";
                        this.zobrazitToolStripMenuItem.Text = "Экран";                      
                        // Russian messages in Cyrillic, 63 entries in the shared order. The \n
                        // inside entries such as 47 and 48 sets where each message breaks onto its
                        // second line.
                        string[] texts =
                        {
                            "Уведомление",
                            "Изменить значение?",
                            "Завершенный",
                            "Параметры успешно сохранены!",
                            "Ошибка",
                            "База данных не подключена!",
                            "Параметры нагрузки",
                            "Файл не найден!",
                            "База данных не найдена!",
                            "Параметры загрузки",
                            "Сначала подключите устройства!",
                            "Импортировать базу данных",
                            "Сохранить параметры",
                            "Успешный импорт базы данных!",
                            "Ошибка при импорте базы данных!",
                            "База данных уже существует!",
                            "Устройство отключено!",
                            "Пользователь",
                            "TORDAREX",
                            "Режиссер",
                            "Служба",
                            "SW ключ",
                            "Ошибка загрузки ключа!",
                            "Ключ SW предназначен для базы данных: ",
                            "Срок действия ключа истек!",
                            "Время компьютера устарело!",
                            "Предупреждение",
                            "Неправильное устройство!",
                            "Неправильный блок управления!",
                            "Устройство не подключено!",
                            "Загружен неоригинальный ключ!",
                            "Устаревшая версия базы данных, \nключ SW отключен.",
                            "Параметр не найден, все равно записать параметры?",
                            "Зачисление отменено",
                            "Ключ HW был отключен!",
                            "Устаревшая версия файла .par, \nключ SW отключен.",
                            "Загрузить ключ SW",
                            "Сначала отключите последовательный порт!",
                            "Сначала отключите Bluetooth!",
                            "Bluetooth недоступен!",
                            "Выбранный путь недоступен!",
                            "Вы хотите остановить просмотр параметров?",
                            "Вы хотите выйти из режима настройки?",
                            "Версия базы данных не совпадает, \nпрограммный ключ деактивирован.",
                            "ПАРАМЕТРЫ",
                            "Ошибка",
                            "Предупреждение",
                            "Не удалось сохранить параметры. \nПовторите попытку. ",
                            "Невозможно выполнить операцию, \nзагрузить параметры или подключить устройство!",
                            "Параметры успешно загружены!",
                            "Ошибка загрузки параметров,\nустройство было отключено!",
                            "Ошибка сохранения параметров,\nустройство было отключено!",
                            "Ошибка сохранения файла!",
                            "Успешная запись параметров!",
                            "Файл поврежден!",
                            "Контрольная сумма не найдена!",
                            "Неверное значение контрольной суммы!\nПараметры могут быть повреждены.",
                            "Параметры предназначены для другого устройства!\nВерсия базы параметров: ",
                            "Невозможно сохранить параметры!\nПодключите устройство или загрузите параметры.",
                            "Устройство не найдено!",
                            "Метка базы данных и имя файла\n*.mdb не совпадают!",
                            "Устройство было отключено, подключиться снова?",
                            "Запросите новую версию базы данных у производителя."
                        };
                        // Last positional copy. If labels were shorter than 63, the exception
                        // would surface after every menu caption had already switched to Russian,
                        // leaving menus and messages in different languages.
                        for (int i = 0; i < texts.Length; i++) labels[i] = texts[i];
                        // Marks the Russian entry, whose field name is itself written in Cyrillic.
                        // C# identifiers accept these letters, so the name is used as it stands.
                        this.русскийToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                    // Last section. The switch has no default section, which is why an
                    // unrecognised code changes nothing beyond the child-window refresh that ran
                    // before it.
                    break;
            }
        }
    }
}
