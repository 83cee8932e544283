using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Methoden Service
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class MethodService<T>
    {
        /// <summary>
        /// Führt die angegebene Methode aus
        /// </summary>
        /// <param name="methodName">Name der Methode</param>
        /// <param name="args">Ein null oder mehrere Argumente</param>
        /// <returns></returns>
        /// <exception cref="MissingMemberException">Wenn keine Methode gefunden wurde</exception>
        public T ExecuteMethod(string methodName, params object[] args)
        {
            // Die Methode herausfinden
            MethodInfo method = GetMethod(methodName);
            
            // Gibt es eine solche überhaupt?
            if(method == null)
                throw new MissingMemberException($"Method: {methodName}; Class: {this.ToString()}");

            // anhand der Methoden-Parameter entsprechende Anzahl Argumente holen
            object[] oArgs = args.Take(method.GetParameters().Count()).ToArray();
            
            // Methode ausführen und Rückgabewert
            return (T)method.Invoke(this, oArgs);
        } // end : ExecuteMethod

        /// <summary>
        /// Gibt true oder false, ob es eine Methode mit dem Namen gibt
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool MethodExists(string name)
        {
            // Unlike ExecuteMethod and MethodHasAttribute, this never throws for an unknown name.
            // Use it as a guard before those calls.
            return GetMethod(name) != null;
        }
        
        /// <summary>
        /// Gibt true oder false, ob die Methode eine bestimmtes Attribute hat
        /// </summary>
        /// <param name="methodName">name der Methode</param>
        /// <param name="attributeType">Attribut Type</param>
        /// <returns></returns>
        /// <exception cref="MissingMemberException">Wenn keine Methode gefunden wurde</exception>
        public bool MethodHasAttribute(string methodName, Type attributeType)
        {
            // Die Methode herausfinden
            MethodInfo method = GetMethod(methodName);

            // Gibt es eine solche überhaupt?
            if (method == null)
            {
                throw new MissingMemberException($"Method: {methodName}; Class: {this.ToString()}");
            }

            // Attributes are matched by simple type name only, so an attribute with the same name
            // from another namespace also counts as a match.
            return method.CustomAttributes.Any(item => item.AttributeType.Name == attributeType.Name);
        } // end : MethodHasAttribute()
        
        /// <summary>
        /// Ermittelt die Methode anhand seines Namens
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        private MethodInfo GetMethod(string methodName)
        {
            // Alle Methoden der Klasse holen
            IEnumerable<MethodInfo> methods = this.GetType().GetRuntimeMethods();

            // Lookup covers public, non-public, static and inherited methods of the runtime type,
            // so exported methods may sit on any derived class.
            if (methods == null)
                throw new MissingMemberException($"Method: {methodName}; Class: {this.ToString()}");

            // Die Methode herausfinden
            MethodInfo ret = methods.FirstOrDefault(m => m.CustomAttributes.Any(a =>
            {
                // Attribut vom Type ExportedMethod?
                if (a.AttributeType.Name == "ExportedMethod")
                {
                    // Wenn ja, dann den eigentlichen Wert holen
                    // TypedValue ist ein Array...
                    var attMethodname = (System.Collections
                        .ObjectModel.ReadOnlyCollection<System.Reflection
                        .CustomAttributeTypedArgument>)
                        a.ConstructorArguments
                        .First().Value;

                    // attMethodname ist ein Array, dessen Einträge
                    // die exportierten Methodennamen enthalten
                    foreach (var argument in attMethodname)
                        if (argument.Value.ToString() == methodName)
                            return true;
                    
                    // An ExportedMethod attribute whose names do not include methodName does not
                    // match. The search goes on with the next method, and the first method in
                    // reflection order that lists the name wins.
                    return false;
                }

                // Nein
                return false;
            }));

            // Null here means no method carries an ExportedMethod attribute listing this name. The
            // C# method name itself is never compared, so only the exported name can be used to
            // call a method.
            return ret;
        }
    } // end : methods
} // end : ns
