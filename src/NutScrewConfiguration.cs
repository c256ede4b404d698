namespace Fenlenex.Model1
{
    // Nut/Screw catalog name and lead
    public class NutScrewConfiguration
    {
        public string Name { get; set; }

        // lead in turns per inch
        public decimal TurnsPerInch { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to read the catalog.
        /// </summary>
        public NutScrewConfiguration()
        {
        }

        public NutScrewConfiguration(string name, decimal tpi)
        {
            Name = name;
            TurnsPerInch = tpi;
        }
    }
}
