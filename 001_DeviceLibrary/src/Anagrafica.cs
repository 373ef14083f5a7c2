/*
 * Holds eleven string contact and registration properties; Clear, which the constructor also
 * calls, sets each one to a dash so a new record has no null fields.
 */
namespace DeviceLibrary
{
    public class Anagrafica
    {
        private const string defValue = "-";
        public string Garage { get; set; }
        public string Vat { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Postcode { get; set; }
        public string State { get; set; }
        public string District { get; set; }
        public string Phone { get; set; }
        public string Mail { get; set; }
        public string WebSite { get; set; }
        public string CodeReg { get; set; }

        public Anagrafica()
        {
            // A new record reads as all dashes until a caller sets values.
            Clear();
        }

        public void Clear()
        {
            // Overwriting every property also resets a reused record.
            Garage = "-";
            Vat = "-";
            Address = "-";
            City = "-";
            Postcode = "-";
            State = "-";
            District = "-";
            Phone = "-";
            Mail = "-";
            WebSite = "-";
            CodeReg = "-";
        }
    }
}
