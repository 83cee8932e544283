using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
   /// <summary>
   /// Event delegate to edit a device variable.
   /// </summary>
   public delegate bool EditVariableEventDelegate(object sender,
                                                  string variableName,
                                                  string newValue,
                                                  bool setModified);
   /// <summary>
   /// Event delegate start to edit a device variable.
   /// </summary>
   public delegate void StartVariableEditEventDelegate(object sender,
                                                       ref bool success,
                                                       ref string message);
   /// <summary>
   /// Event delegate end editing a device variable.
   /// </summary>
   public delegate void EndVariableEditEventDelegate(object sender,
                                                     bool variableChanged);
   /// <summary>
   /// Interface for function call from the generated EDD page code.
   /// </summary>
   public interface IFunctionCall
   {
      /// <summary>
      /// Invoke the given dtm method through its name.
      /// </summary>
      /// <param name="name"></param> The name of the dtm method.
      /// <param name="dtmMethodArgument"></param> The argument for the dtm method.
      /// <param name="defaultReturn"></param> The default return value.
      /// <returns></returns>
      object InvokeFunction(string name, object dtmMethodArgument, object defaultReturn);
   }
}
