/*
 * Answers device-capability and view-visibility questions for the DTM function layer. The static
 * checks compare a sub-device type id string against fixed id values. The virtual members return
 * fixed defaults that a derived device class can override. The overrides decide whether the
 * measured-value bar graphs are shown, and the interface bar graph defers to IsInterfaceApp.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3Functions : DtmMethodsBase
	{
        [DtmFunction("PULS 64 unabhängig vom Bustyp angeschlossen?")]
        [UsedVariables("")]
        [UsedFunctions("")]
	    public static bool IsPuls64(string subDevTypeId)
		{
            // The id comparison is ordinal and case-sensitive, so an id with padding or other
            // formatting returns false.
            if (subDevTypeId != null && subDevTypeId == "11164")
			{
				return true;
			}
			return false;
        }

	   public static bool IsPuls2x(string subDevTypeId )
	   {
          if (subDevTypeId != null) 
          {
               // Only these six exact ids return true; any other string, or null, falls through to
               // false.
               if (   subDevTypeId == "10110" 
                  || subDevTypeId == "11120"
                  || subDevTypeId == "10111"
                  || subDevTypeId == "11121"
                  || subDevTypeId == "15121"
                  || subDevTypeId == "17121")
            {
               return true;
            }
          }
	      return false;
	   }

        /// <summary>
        /// Base default is false; a derived class overrides it to report support.
        /// </summary>
        [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
         [UsedVariables("")]
         [UsedFunctions("")]
        public virtual bool IsAccesProtectionV2()
        { 
            return false;
        }

        /// <summary>
        /// Defaults to supported; a derived class overrides it to opt out.
        /// </summary>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsTimeUploadSupported()
        {
            return true;
        }

        [DtmFunction("Gerät mit spezieller Optimierung für Diagnosewerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsDynamicDiagnosesSupported()
        {
            return true;
        }

        [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsMeasuredValueListFunction(string parName)
        {
            return false;
        }
        
		[DtmFunction("Nur anzeigen bei generischer Darstellung (z.B. App oder EDD)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsGenericView(DtmMethodArgument arg)
        {
            // arg must not be null; the result comes from its context's app flag.
            return arg.Context.IsApp;
        }

        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
	    {
	        // Visible for every argument, since arg is not consulted.
	        return true;
	    }

        [DtmFunction("Nur anzeigen bei Flex 80 Trennschicht")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueInterfaceBarGraphVisible(DtmMethodArgument arg)
	    {
	        // The result is exactly what IsInterfaceApp returns for the same argument.
	        if (IsInterfaceApp(arg))
	        {
	            return true;
	        }
	        return false;
	    }

    }
}
