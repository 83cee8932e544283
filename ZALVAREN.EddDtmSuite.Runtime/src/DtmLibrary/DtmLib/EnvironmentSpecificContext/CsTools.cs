namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmLib.EnvironmentSpecificContext
{
   /// <summary>
   /// Helper functions for strings.
   /// </summary>
   public static class CsTools
   {
      /// <summary>
      /// Check whether a string consists of the digits 0 to 9 only.
      /// </summary>
      /// <param name="s"></param>
      /// <returns></returns>
      public static bool IsDigitsOnly(string s)
      {
         // An empty string returns true. Only ASCII 0 to 9 count, so other Unicode digits return
         // false.
         foreach (char character in s)
         {
            if (character < '0' || character > '9')
            {
               return false;
            }
         }
         return true;
      }
   }
}
