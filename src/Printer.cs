/*
 * Holds default printer settings and writes a short text summary of them. Density is kept within 1
 * to 30, and the type is forced to one of a fixed list of printer types. The Printer class has no
 * members beyond an empty constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CustomBA
{
	class Printer
	{
		public Printer()
		{
			
		}
	}

    public class PrinterDefaults
    {
        public string Name { get; set; }

        /// <summary>
        /// Starts at 10, the same value Init restores.
        /// </summary>
        private int m_density = 10;
        public PrinterDefaults()
        {

        }

        /// <summary>
        /// Resets name and density only; Type keeps whatever it held.
        /// </summary>
        public void Init()
        {
            Name = "";
            Density = 10;
        }

        public int Density
        {
            get => m_density;
            set
            {
                // Bounds are inclusive, so 30 is accepted and 0 or 31 throws.
                if (value < 1 || value > 30) throw new Exception("Density must be between 1 and 30.");
                m_density = value;
            }
        }


        private List<int> m_validDensities;
        /// <summary>
        /// Built once on first read with 1 through 30, matching the Density setter; the same list
        /// instance is returned each time.
        /// </summary>
        public List<int> ValidDensities
        {
            get
            {
                if (m_validDensities == null)
                {
                    m_validDensities = new List<int>();
                    for (int i = 1; i <= 30; i++)
                    {
                        m_validDensities.Add(i);
                    }
                }
                return m_validDensities;
            }
        }

        private string m_type = "Unknown";
        public string Type
        {
            get => m_type; 
            set 
            { 
                // Matching ignores case but stores the value as given, so "dymo" is kept
                // lowercase. No match, including null, falls back to "Unknown".
                foreach (var type in ValidPrinterTypes)
                {
                    if (string.Equals(type, value, StringComparison.OrdinalIgnoreCase))
                    {
                        m_type = value;
                        return;
                    }
                }
                m_type = "Unknown";
                

            }
        }

        private List<string> m_validPrinterTypes;
        public List<string>  ValidPrinterTypes
        {
            get
            {
                if (m_validPrinterTypes == null)
                {
                    m_validPrinterTypes = new List<string>()
                    {
                        "Unknown",
                        "Brother",
                        "Dymo",
                        "EPL 203dpi",
                        "EPL 300dpi",
                        "GDI",
                        "Seiko",
                        "ZPL 203dpi",
                        "ZPL 300dpi"
                    };

                }
                return m_validPrinterTypes;
            }
        }
        
        public void GetSummary(StringBuilder sb)
        {
            // Name is null until Init or a set, and null is not equal to "", so the line is then
            // printed with empty quotes.
            if (Name != "")
            {
                sb.AppendLine($"Default printer name is \"{Name}\"");
            }
            sb.AppendLine($"Default printer density is {Density}"); 
            sb.AppendLine($"Default printer type is \"{Type}\"");     
        }
    }
}
