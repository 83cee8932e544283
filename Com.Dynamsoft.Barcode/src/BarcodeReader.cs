/*
 * Lets managed code drive a Java barcode-reading class: it can create the reader, load, append,
 * reset and export its settings, decode images passed as files, paths, strings, byte buffers,
 * streams or bitmaps, and read back text and localization results. A nested wrapper does the same
 * for a Java AsyncTask subclass. Each bound member looks up its JNI method ID once and keeps it in
 * a static field. It turns managed arguments into JNI references, calls the Java method, converts
 * the returned reference back into managed objects, and frees temporary local references in
 * finally blocks. Each member also has a handler getter and an n_ callback, through which Java
 * reaches managed overrides in subclasses. The class handle, method IDs and delegates are static,
 * so all instances share them.
 */
using System;
using Android.Runtime;
using Java.Nio.FileNio;

namespace Com.Dynamsoft.Barcode
{
    /// <summary>
    /// Managed binding of the Java barcode reader.
    /// </summary>
    [Android.Runtime.Register("com/dynamsoft/barcode/BarcodeReader", DoNotGenerateAcw=true)]
    public class BarcodeReader : Java.Lang.Object
    {
        /// <summary>
        /// Cache for the Java class reference behind class_ref. It starts as IntPtr.Zero, and
        /// JNIEnv.FindClass fills it through the ref parameter on the first lookup. Every later
        /// read of class_ref then returns the stored reference without searching for the class by
        /// name again.
        /// </summary>
        internal static IntPtr java_class_handle;
        /// <summary>
        /// Every method and constructor ID in this class is looked up against this class reference.
        /// The slash-separated name must match the Java class exactly, or FindClass fails and every
        /// member of the wrapper fails with it.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/dynamsoft/barcode/BarcodeReader", ref java_class_handle); }
        }

        /// <summary>
        /// Paired with ThresholdType below. Each call compares GetType() with ThresholdType. If
        /// they differ, the object is a managed subclass, and the call goes nonvirtually to this
        /// class's own Java implementation of the method.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// The exact managed type for which a plain virtual Java call is used. For any subclass,
        /// GetType() differs from this value, so calls take the nonvirtual path through
        /// ThresholdClass.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (BarcodeReader); }
        }

        /// <summary>
        /// Binds this wrapper to a Java object that already exists, for example when the runtime
        /// turns a returned reference into a BarcodeReader. transfer tells the base class whether
        /// it takes over javaReference or leaves it with the caller.
        /// </summary>
        protected BarcodeReader (IntPtr javaReference, JniHandleOwnership transfer) :
                base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Constructor ID for the one-string Java constructor. It is filled on the first
        /// construction of a plain BarcodeReader. Subclass construction never reads it, because
        /// that path creates the object by type and descriptor instead.
        /// </summary>
        static IntPtr id_ctor_Ljava_lang_String_;

        /// <summary>
        /// Constructs a new barcode reader.
        /// </summary>
        /// <param name="p0">The string passed to the Java constructor.</param>
        [Android.Runtime.Register(".ctor", "(Ljava/lang/String;)V", "")]
        public BarcodeReader(string p0) : base(System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            #region generated jni code
            // The handle is already non-zero when the runtime is building this wrapper around a
            // Java object that exists already. Returning here stops a second Java instance from
            // being created and replacing the first.
            if (base.Handle != System.IntPtr.Zero)
                return;

            // The Java string is made before the try block, so the finally block can free it on
            // every path, including the early return in the subclass branch and any exception
            // thrown by construction.
            var native_p0 = Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                // Holds the single constructor argument. The slot order must follow the descriptor
                // (Ljava/lang/String;)V, and slot 0 carries the string reference made just above.
                var __args = new Android.Runtime.JValue[1];
                __args[0] = new Android.Runtime.JValue(native_p0);
                // For a managed subclass, the Java object has to be an instance of the subclass's
                // own Java peer class, not of the base Java class. So it is created by managed
                // type and descriptor string rather than by the cached constructor ID.
                if (GetType() != typeof(BarcodeReader))
                {
                    // StartCreateInstance allocates the Java object and returns a local reference.
                    // TransferLocalRef lets SetHandle take over that reference, so no stray local
                    // reference is left behind after the wrapper is bound.
                    SetHandle(
                        Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(Ljava/lang/String;)V", __args), 
                        JniHandleOwnership.TransferLocalRef);
                    // Runs the Java constructor on the object that was just allocated. Allocation
                    // and construction are split so the handle is bound to this wrapper before any
                    // Java constructor code can call back into managed overrides.
                    Android.Runtime.JNIEnv.FinishCreateInstance(base.Handle, "(Ljava/lang/String;)V", __args);
                    return;
                }
                
                // The <init> method ID for one string argument is looked up once and stored in the
                // static field, so later plain constructions skip the lookup.
                if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
                    id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "<init>", "(Ljava/lang/String;)V");
                // Same allocate-then-construct sequence as the subclass branch, but using the
                // class reference and cached ID, because the object is exactly BarcodeReader.
                SetHandle(Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Ljava_lang_String_, __args), 
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(base.Handle, class_ref, id_ctor_Ljava_lang_String_, __args);
            }
            finally
            {
                // Frees the temporary Java string whether the Java constructor returned or threw.
                // Local references are held in a table of limited size, so leaving them behind
                // would use up slots for as long as the thread stays in native code.
                Android.Runtime.JNIEnv.DeleteLocalRef(native_p0); 
            }
            #endregion
        }

        /// <summary>
        /// Constructor ID for the no-argument Java constructor. It is separate from the one-string
        /// ID because JNI identifies a constructor by its full descriptor, here ()V.
        /// </summary>
        static IntPtr id_ctor;

        /// <summary>
        /// The constructor with no arguments.
        /// </summary>
        [Android.Runtime.Register(".ctor", "()V", "")]
        public BarcodeReader() : base(System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            #region generated jni code
            // As in the one-string constructor, an existing handle means the wrapper is being
            // built around a Java object that is already there, so nothing new is created.
            if (base.Handle != System.IntPtr.Zero)
                return;

            // A subclass needs an instance of its own Java peer class, so creation goes by managed
            // type. The empty JValue arrays match the empty parameter list in ()V.
            if (GetType() != typeof(BarcodeReader))
            {
                // Binds the new local reference to this wrapper. TransferLocalRef hands ownership
                // to the wrapper, and the binding happens before the Java constructor runs.
                base.SetHandle(
                    Android.Runtime.JNIEnv.StartCreateInstance(GetType(),
                        "()V", 
                        new Android.Runtime.JValue[]{}), JniHandleOwnership.TransferLocalRef);
                // Runs the Java no-argument constructor on the object allocated just above. The
                // early return that follows skips the path for a plain BarcodeReader.
                Android.Runtime.JNIEnv.FinishCreateInstance(base.Handle, "()V", 
                    new Android.Runtime.JValue[]{});
                return;
            }

            // The ()V constructor ID is resolved on the first plain construction only. The static
            // field is shared by every BarcodeReader created afterwards.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            // Allocates a plain Java BarcodeReader and binds it to this wrapper. No finally block
            // is needed here, because no temporary argument references were created.
            base.SetHandle(Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor, new Android.Runtime.JValue[]{}),
                JniHandleOwnership.TransferLocalRef);
            // Completes construction by running the Java constructor. Until this returns, the
            // bound Java object has been allocated but not yet constructed.
            JNIEnv.FinishCreateInstance(base.Handle, class_ref, id_ctor, new Android.Runtime.JValue[]{});
            #endregion
        }

        #region C# Properties

        /// <summary>
        /// Delegate cache for the getRuntimeSettings callback. It stays null until the handler
        /// getter is first asked for it, and after that one delegate is shared process-wide.
        /// </summary>
        static Delegate cb_getRuntimeSettings;
#pragma warning disable 0169
        /// <summary>
        /// This method's name is the third argument of the Register attribute on the
        /// RuntimeSettings getter. The runtime finds it by that name when a managed subclass
        /// overrides the property, and Java then needs a native method pointing at managed code.
        /// </summary>
        static Delegate GetGetRuntimeSettingsHandler ()
        {
            // JNINativeWrapper.CreateDelegate wraps n_GetRuntimeSettings so a managed exception
            // does not unwind straight through the Java frames. The wrapping is done only once,
            // and the delegate is then cached.
            if (cb_getRuntimeSettings == null)
                cb_getRuntimeSettings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRuntimeSettings);
            return cb_getRuntimeSettings;
        }

        /// <summary>
        /// Called from Java. native__this is the Java object. It is mapped to its managed wrapper
        /// with DoNotTransfer, because that reference belongs to the calling Java frame.
        /// </summary>
        private static IntPtr n_GetRuntimeSettings (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Reads the virtual property, so a subclass override supplies the value.
            // ToLocalJniHandle hands Java a new local reference to the settings object, or a null
            // reference if the property returned null.
            return JNIEnv.ToLocalJniHandle (__this.RuntimeSettings);
        }
#pragma warning restore 0169

        /// <summary>
        /// Static cache for the getRuntimeSettings method ID. Its descriptor
        /// ()Lcom/dynamsoft/barcode/PublicRuntimeSettings; means no parameters and a settings
        /// object as the result.
        /// </summary>
        static IntPtr id_getRuntimeSettings;
        public virtual PublicRuntimeSettings RuntimeSettings
        {
            [Android.Runtime.Register("getRuntimeSettings", "()Lcom/dynamsoft/barcode/PublicRuntimeSettings;", "GetGetRuntimeSettingsHandler")]
            get
            {
                #region generated jni code
                // The method ID is looked up on the first read of the property and reused
                // afterwards. The lookup uses class_ref, so it resolves against the base Java
                // class.
                if (id_getRuntimeSettings == IntPtr.Zero)
                    id_getRuntimeSettings = JNIEnv.GetMethodID(class_ref, "getRuntimeSettings", "()Lcom/dynamsoft/barcode/PublicRuntimeSettings;");
                // A plain BarcodeReader uses an ordinary virtual Java call. For a subclass the
                // base Java implementation is called nonvirtually. A virtual call there could
                // dispatch to the subclass's Java peer, re-enter a managed override that calls
                // base, and loop. In both branches GetObject takes over the returned local
                // reference.
                if (GetType() == ThresholdType)
                    return global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicRuntimeSettings>(
                        JNIEnv.CallObjectMethod( Handle, id_getRuntimeSettings), 
                        JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicRuntimeSettings>(
                        JNIEnv.CallNonvirtualObjectMethod( base.Handle, ThresholdClass, 
                            JNIEnv.GetMethodID(ThresholdClass, "getRuntimeSettings", "()Lcom/dynamsoft/barcode/PublicRuntimeSettings;")), 
                        JniHandleOwnership.TransferLocalRef);
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Delegate cache for the appendParameterTemplate callback. Like every cb_ field here, it
        /// is static, starts null, and is filled by its handler getter on first request.
        /// </summary>
        static Delegate cb_appendParameterTemplate_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute of AppendParameterTemplate, so the runtime can call it
        /// to obtain the delegate it registers for the Java method appendParameterTemplate.
        /// </summary>
        static Delegate GetAppendParameterTemplate_Ljava_lang_String_Handler ()
        {
            if (cb_appendParameterTemplate_Ljava_lang_String_ == null)
                cb_appendParameterTemplate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AppendParameterTemplate_Ljava_lang_String_);
            return cb_appendParameterTemplate_Ljava_lang_String_;
        }

        /// <summary>
        /// Java calls this when a managed subclass overrides AppendParameterTemplate. The string is
        /// copied out of the Java reference without taking ownership, and the managed virtual
        /// method is called, so the override runs.
        /// </summary>
        private static void n_AppendParameterTemplate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppendParameterTemplate (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for appendParameterTemplate with descriptor (Ljava/lang/String;)V: one string
        /// in and nothing returned. It is cached on first use.
        /// </summary>
        static IntPtr id_appendParameterTemplate_Ljava_lang_String_;
        /// <summary>
        /// Appends a template(JSON format string) to the current setting string stored in the barcode
        /// reader.It will parse json string to structure, then overwrite the current setting
        /// parameter only defines in new setting, its most suitable to change few parameters at
        /// runtime.if want to restore the new setting and discard yet-to-be used current one,
        ///
        /// Attention! invoke InitRuntimeSettings to reset it firstly.
        /// </summary>
        /// <param name="p0">The template string.</param>
        [Android.Runtime.Register("appendParameterTemplate", "(Ljava/lang/String;)V", "GetAppendParameterTemplate_Ljava_lang_String_Handler")]
        public virtual unsafe void AppendParameterTemplate(string p0)
        {
            #region generated jni code
            // Lookup happens once per process, because the field is static. If the Java class has
            // no method with this exact name and descriptor, the lookup fails here, before any
            // argument is converted.
            if (id_appendParameterTemplate_Ljava_lang_String_ == IntPtr.Zero)
                id_appendParameterTemplate_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "appendParameterTemplate", "(Ljava/lang/String;)V");
            // Copies the managed string into a new Java string local reference. It is made before
            // the try block so the finally block below always has something valid to delete.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // stackalloc puts the single argument slot on the stack, so no managed array is
                // allocated for each call. This is why the method is marked unsafe.
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // Chooses virtual dispatch for an exact BarcodeReader and a nonvirtual call for
                // subclasses. On the nonvirtual path the method ID is looked up again on every
                // call instead of using the cached field.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_appendParameterTemplate_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendParameterTemplate", "(Ljava/lang/String;)V"), __args);
            } finally {
                // Deletes the temporary string reference whether the Java call returned or threw.
                // The Java side has already had the reference during the call.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the appendParameterTemplateFromFile callback, filled lazily by the
        /// handler getter below.
        /// </summary>
        static Delegate cb_appendParameterTemplateFromFile_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Referred to by name from the Register attribute on AppendParameterTemplateFromFile. This
        /// is how the Java method gets routed to managed overrides.
        /// </summary>
        static Delegate GetAppendParameterTemplateFromFile_Ljava_lang_String_Handler ()
        {
            if (cb_appendParameterTemplateFromFile_Ljava_lang_String_ == null)
                cb_appendParameterTemplateFromFile_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AppendParameterTemplateFromFile_Ljava_lang_String_);
            return cb_appendParameterTemplateFromFile_Ljava_lang_String_;
        }

        /// <summary>
        /// Callback from Java for overrides. The path string is read from native_p0 without
        /// deleting it, and then passed to the managed virtual method.
        /// </summary>
        private static void n_AppendParameterTemplateFromFile_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppendParameterTemplateFromFile (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for appendParameterTemplateFromFile with descriptor (Ljava/lang/String;)V. It
        /// has the same shape as appendParameterTemplate, so the call sequence below mirrors that
        /// method, with only the name differing.
        /// </summary>
        static IntPtr id_appendParameterTemplateFromFile_Ljava_lang_String_;
        /// <summary>
        /// Appends the settings file content to the current setting string stored in the barcode
        /// reader.
        ///
        /// Attention! invoke InitRuntimeSettings to reset it firstly.
        /// </summary>
        /// <param name="p0">The file path of the json file.</param>
        [Android.Runtime.Register("appendParameterTemplateFromFile", "(Ljava/lang/String;)V", "GetAppendParameterTemplateFromFile_Ljava_lang_String_Handler")]
        public virtual unsafe void AppendParameterTemplateFromFile(string p0)
        {
            #region generated jni code
            if (id_appendParameterTemplateFromFile_Ljava_lang_String_ == IntPtr.Zero)
                id_appendParameterTemplateFromFile_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "appendParameterTemplateFromFile", "(Ljava/lang/String;)V");
            // The path is sent to Java as a string reference. The managed side does nothing to the
            // path, so any resolution or file error happens in the Java method.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // Same dispatch rule as elsewhere: virtual for an exact BarcodeReader, nonvirtual
                // for subclasses, so a base call from an override reaches the Java implementation
                // instead of looping back.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_appendParameterTemplateFromFile_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendParameterTemplateFromFile", "(Ljava/lang/String;)V"), __args);
            } finally {
                // Frees the temporary path string after the call, on both the normal path and the
                // exception path.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for appendTplFileToRuntimeSettings. Its callback takes an extra int, so
        /// the delegate type has four parameters.
        /// </summary>
        static Delegate cb_appendTplFileToRuntimeSettings_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetAppendTplFileToRuntimeSettings_Ljava_lang_String_IHandler ()
        {
            if (cb_appendTplFileToRuntimeSettings_Ljava_lang_String_I == null)
                cb_appendTplFileToRuntimeSettings_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_AppendTplFileToRuntimeSettings_Ljava_lang_String_I);
            return cb_appendTplFileToRuntimeSettings_Ljava_lang_String_I;
        }

        /// <summary>
        /// The int arrives as a plain value, with no reference to manage. Only the string needs
        /// converting before the managed override is called.
        /// </summary>
        private static void n_AppendTplFileToRuntimeSettings_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppendTplFileToRuntimeSettings (p0, p1);
        }
#pragma warning restore 0169

        static IntPtr id_appendTplFileToRuntimeSettings_Ljava_lang_String_I;
        /// <summary>
        /// Appends the current setting with given file item.
        ///
        /// Attention! invoke InitRuntimeSettings to reset it firstly.
        /// </summary>
        /// <param name="p0">The path of the settings file content.</param>
        /// <param name="p1">The item flag in setting file.</param>
        [Android.Runtime.Register("appendTplFileToRuntimeSettings", "(Ljava/lang/String;I)V", "GetAppendTplFileToRuntimeSettings_Ljava_lang_String_IHandler")]
        public virtual unsafe void AppendTplFileToRuntimeSettings(string p0, int p1)
        {
            #region generated jni code
            if (id_appendTplFileToRuntimeSettings_Ljava_lang_String_I == IntPtr.Zero)
                id_appendTplFileToRuntimeSettings_Ljava_lang_String_I = JNIEnv.GetMethodID(class_ref, "appendTplFileToRuntimeSettings", "(Ljava/lang/String;I)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // Two argument slots, in descriptor order: slot 0 is the string reference and slot
                // 1 holds p1 directly as a Java int. Swapping them would pass a number where Java
                // expects an object.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                // Virtual or nonvirtual dispatch depending on whether this object is exactly
                // BarcodeReader, as in every bound method of this class.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_appendTplFileToRuntimeSettings_Ljava_lang_String_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendTplFileToRuntimeSettings", "(Ljava/lang/String;I)V"), __args);
            } finally {
                // Only the string needs freeing. The int in slot 1 was passed by value, so nothing
                // is left behind for it.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for appendTplStringToRuntimeSettings, with the same string-plus-int shape
        /// as the file variant above.
        /// </summary>
        static Delegate cb_appendTplStringToRuntimeSettings_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetAppendTplStringToRuntimeSettings_Ljava_lang_String_IHandler ()
        {
            if (cb_appendTplStringToRuntimeSettings_Ljava_lang_String_I == null)
                cb_appendTplStringToRuntimeSettings_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_AppendTplStringToRuntimeSettings_Ljava_lang_String_I);
            return cb_appendTplStringToRuntimeSettings_Ljava_lang_String_I;
        }

        /// <summary>
        /// Callback from Java for a subclass override: it unwraps the string content and passes it,
        /// together with the int flag, to the managed method.
        /// </summary>
        private static void n_AppendTplStringToRuntimeSettings_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppendTplStringToRuntimeSettings (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for appendTplStringToRuntimeSettings. The descriptor is identical to
        /// appendTplFileToRuntimeSettings, so only the Java method name separates the two lookups.
        /// </summary>
        static IntPtr id_appendTplStringToRuntimeSettings_Ljava_lang_String_I;
        /// <summary>
        /// Appends the current setting with given string item.
        ///
        /// Attention! invoke InitRuntimeSettings to reset it firstly.
        /// </summary>
        /// <param name="p0">string content.</param>
        /// <param name="p1">The item flag name in setting string(or file) content.</param>
        [Android.Runtime.Register("appendTplStringToRuntimeSettings", "(Ljava/lang/String;I)V", "GetAppendTplStringToRuntimeSettings_Ljava_lang_String_IHandler")]
        public virtual unsafe void AppendTplStringToRuntimeSettings(string p0, int p1)
        {
            #region generated jni code
            if (id_appendTplStringToRuntimeSettings_Ljava_lang_String_I == IntPtr.Zero)
                id_appendTplStringToRuntimeSettings_Ljava_lang_String_I = JNIEnv.GetMethodID(class_ref, "appendTplStringToRuntimeSettings", "(Ljava/lang/String;I)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // Slot layout as for the file variant: the string reference first, then p1 as a
                // Java int.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_appendTplStringToRuntimeSettings_Ljava_lang_String_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appendTplStringToRuntimeSettings", "(Ljava/lang/String;I)V"), __args);
            } finally {
                // Frees the content string once Java has returned, however the call ended.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the one-argument decodeBase64 callback. Its Func type returns IntPtr,
        /// because the Java method returns an array reference.
        /// </summary>
        static Delegate cb_decodeBase64_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeBase64_Ljava_lang_String_Handler ()
        {
            if (cb_decodeBase64_Ljava_lang_String_ == null)
                cb_decodeBase64_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeBase64_Ljava_lang_String_);
            return cb_decodeBase64_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: the managed DecodeBase64 result is turned into a new Java array by
        /// NewArray, and that local reference is returned to the Java caller.
        /// </summary>
        private static IntPtr n_DecodeBase64_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeBase64 (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeBase64 with descriptor
        /// (Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;. The leading [ marks an array,
        /// so Java returns an array of TextResult objects.
        /// </summary>
        static IntPtr id_decodeBase64_Ljava_lang_String_;
        /// <summary>
        /// This method is to decode a base64 encoded image
        /// </summary>
        /// <param name="p0">base64String</param>
        /// <returns>array of barcode results.</returns>
        [Android.Runtime.Register("decodeBase64", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeBase64_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeBase64(string p0)
        {
            #region generated jni code
            if (id_decodeBase64_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeBase64_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeBase64", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // The text to decode is sent as one Java string. This overload is protected, so only
            // subclasses can call it directly.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // In both branches GetArray converts the returned Java array into a managed
                // TextResult[] and, through TransferLocalRef, frees the array's local reference
                // once it is converted.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeBase64_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeBase64", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Runs after GetArray has finished, so the argument string is freed whether the
                // call returned results or threw.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the two-string decodeBase64 overload. JNI tells the overloads apart
        /// by descriptor, so each needs its own cache field.
        /// </summary>
        static Delegate cb_decodeBase64_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeBase64_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_decodeBase64_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_decodeBase64_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeBase64_Ljava_lang_String_Ljava_lang_String_);
            return cb_decodeBase64_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback for the two-string overload. Both strings are read without taking
        /// ownership, and the results are converted back into a Java array for the caller.
        /// </summary>
        private static IntPtr n_DecodeBase64_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeBase64 (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeBase64 taking two strings. It is kept separate from
        /// id_decodeBase64_Ljava_lang_String_, because a method ID belongs to one exact descriptor,
        /// not to a name.
        /// </summary>
        static IntPtr id_decodeBase64_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// This method is to decode a base64 encoded image
        /// </summary>
        /// <param name="p0">base64String</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns>array of barcode results.</returns>
        [Android.Runtime.Register("decodeBase64", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeBase64_Ljava_lang_String_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeBase64(string p0, string p1)
        {
            #region generated jni code
            if (id_decodeBase64_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeBase64_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeBase64", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Two temporary Java strings are made before the try block, so the finally block can
            // delete both.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // Dispatch and array conversion follow the one-string overload. Only the method ID
                // and descriptor differ.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeBase64_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeBase64", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Both string references are released, in creation order, after the decode call.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the decodeBase64String callback, a public method with the same
        /// descriptor shape as the two-string decodeBase64.
        /// </summary>
        static Delegate cb_decodeBase64String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeBase64String_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_decodeBase64String_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_decodeBase64String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeBase64String_Ljava_lang_String_Ljava_lang_String_);
            return cb_decodeBase64String_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed bridge for overrides of DecodeBase64String. It converts the two strings
        /// in and the TextResult array out.
        /// </summary>
        private static IntPtr n_DecodeBase64String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeBase64String (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeBase64String. The name differs from decodeBase64, so this lookup is
        /// independent even though the descriptor is the same.
        /// </summary>
        static IntPtr id_decodeBase64String_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// This method is to decode a base64 encoded image.
        /// </summary>
        /// <param name="p0">base64String</param>
        /// <param name="p1">The second string argument of the Java method.</param>
        /// <returns>array of barcode results.</returns>
        [Android.Runtime.Register("decodeBase64String", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeBase64String_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeBase64String(string p0, string p1)
        {
            #region generated jni code
            if (id_decodeBase64String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeBase64String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeBase64String", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Each string argument becomes its own local reference, and the finally block frees
            // both.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // Exact BarcodeReader: a virtual call using the cached ID. Subclass: a nonvirtual
                // call on ThresholdClass, with the ID looked up again on each call.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeBase64String_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeBase64String", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeBuffer. The delegate carries eight parameters: environment,
        /// this, a byte array, four ints and a string, returning the result array.
        /// </summary>
        static Delegate cb_decodeBuffer_arrayBIIIILjava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeBuffer_arrayBIIIILjava_lang_String_Handler ()
        {
            if (cb_decodeBuffer_arrayBIIIILjava_lang_String_ == null)
                cb_decodeBuffer_arrayBIIIILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr, IntPtr>) n_DecodeBuffer_arrayBIIIILjava_lang_String_);
            return cb_decodeBuffer_arrayBIIIILjava_lang_String_;
        }

        /// <summary>
        /// Override callback for decodeBuffer. The Java byte array is copied into a managed byte[],
        /// and the four ints arrive by value.
        /// </summary>
        private static IntPtr n_DecodeBuffer_arrayBIIIILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, IntPtr native_p5)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
            // Calls the managed override and packs its TextResult[] into a new Java array. This
            // happens before the copy-back below, so the result does not depend on it.
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeBuffer (p0, p1, p2, p3, p4, p5));
            // Writes the managed byte[] back into the Java array, so any change an override made
            // to the buffer can be seen by the Java caller. Skipped when the array is null.
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeBuffer. Descriptor ([BIIIILjava/lang/String;)[L...TextResult; reads
        /// as: [B a byte array, IIII four ints, then a string, returning a TextResult array. That
        /// is why six argument slots are filled below.
        /// </summary>
        static IntPtr id_decodeBuffer_arrayBIIIILjava_lang_String_;
        /// <summary>
        /// This method is used to decode the image from the buffer data directly.
        /// </summary>
        /// <param name="p0">the image raw data in the form of byte[]</param>
        /// <param name="p1">the stride of the image data.</param>
        /// <param name="p2">width of image in pixel</param>
        /// <param name="p3">height of image in pixel</param>
        /// <param name="p4">pixel format of the data</param>
        /// <param name="p5">The fifth argument of the Java method.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeBuffer", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeBuffer_arrayBIIIILjava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeBuffer(byte[] p0, int p1, int p2, int p3, int p4, string p5)
        {
            #region generated jni code
            if (id_decodeBuffer_arrayBIIIILjava_lang_String_ == IntPtr.Zero)
                id_decodeBuffer_arrayBIIIILjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeBuffer", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // The managed buffer is copied into a new Java byte array. For a large image this is a
            // full copy of every byte before Java sees any of it.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            IntPtr native_p5 = JNIEnv.NewString (p5);
            try {
                // Six slots in descriptor order: 0 the array, 1 to 4 the four ints, 5 the string.
                // For example, p1 = 2560, p2 = 640, p3 = 480 lands in slots 1, 2 and 3 unchanged,
                // as Java ints.
                JValue* __args = stackalloc JValue [6];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (p4);
                __args [5] = new JValue (native_p5);
                // Results come back as a Java array that GetArray turns into a managed
                // TextResult[] and then frees.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeBuffer_arrayBIIIILjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeBuffer", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // For a non-null buffer, the Java array's contents are first copied back into p0,
                // so the caller sees any change made on the Java side, and then the Java array is
                // deleted. The copy must come before the delete, which would otherwise leave
                // nothing to copy from.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
                // The string reference is freed separately, on every path, because it was created
                // regardless of whether p0 was null.
                JNIEnv.DeleteLocalRef (native_p5);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeBufferedImage, which takes a Bitmap and a string.
        /// </summary>
        static Delegate cb_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_Handler ()
        {
            if (cb_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_ == null)
                cb_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_);
            return cb_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: the bitmap reference is wrapped with DoNotTransfer, because it
        /// belongs to Java, and the string is copied out before the managed method runs.
        /// </summary>
        private static IntPtr n_DecodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Android.Graphics.Bitmap p0 = global::Java.Lang.Object.GetObject<Android.Graphics.Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeBufferedImage (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeBufferedImage. The descriptor's first parameter is
        /// Landroid/graphics/Bitmap;, which is why a managed Android.Graphics.Bitmap can be passed
        /// straight through.
        /// </summary>
        static IntPtr id_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
        /// <summary>
        /// This method is used to decode a bitmap.
        /// </summary>
        /// <param name="p0">the bitmap</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeBufferedImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeBufferedImage(Android.Graphics.Bitmap p0, string p1)
        {
            #region generated jni code
            if (id_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeBufferedImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Only the string needs a temporary reference. The bitmap is already a Java object, so
            // its existing handle is used.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                // JValue built from the Bitmap wrapper carries the wrapper's own handle. No new
                // local reference is made, so the finally block frees only the string.
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeBufferedImage_Landroid_graphics_Bitmap_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeBufferedImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Frees just the string reference. The bitmap's handle stays owned by its managed
                // wrapper.
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeFile, a callback taking two strings and returning a result
        /// array.
        /// </summary>
        static Delegate cb_decodeFile_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeFile_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_decodeFile_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_decodeFile_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeFile_Ljava_lang_String_Ljava_lang_String_);
            return cb_decodeFile_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback for DecodeFile: it converts the two strings from Java, calls the
        /// managed method, and returns the results as a new Java array.
        /// </summary>
        private static IntPtr n_DecodeFile_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeFile (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeFile. The path is passed as a plain string, not a Path object. The
        /// Path-based overloads are the separate decodeImage signatures further down.
        /// </summary>
        static IntPtr id_decodeFile_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// This method is used to decode the file on a storage device (disk, usb...).
        /// </summary>
        /// <param name="p0">The full path name of the file.</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeFile", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeFile_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeFile(string p0, string p1)
        {
            #region generated jni code
            if (id_decodeFile_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeFile_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeFile", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Both arguments become temporary Java strings. The managed code does not check or
            // open the file; the Java method does.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // Converts and frees the returned array in either branch, as in the other decode
                // wrappers.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeFile_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeFile", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Releases both temporary strings, whether decoding returned or threw.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeFileInMemory taking a byte array and a string. There is a
        /// separate cache for the InputStream overload of the same name.
        /// </summary>
        static Delegate cb_decodeFileInMemory_arrayBLjava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeFileInMemory_arrayBLjava_lang_String_Handler ()
        {
            if (cb_decodeFileInMemory_arrayBLjava_lang_String_ == null)
                cb_decodeFileInMemory_arrayBLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeFileInMemory_arrayBLjava_lang_String_);
            return cb_decodeFileInMemory_arrayBLjava_lang_String_;
        }

        /// <summary>
        /// Override callback: the Java byte array is copied into managed memory, handed to the
        /// managed method, and then copied back.
        /// </summary>
        private static IntPtr n_DecodeFileInMemory_arrayBLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeFileInMemory (p0, p1));
            // Pushes the managed array's contents back into the Java caller's array after the
            // managed call, so in-place changes are not lost. Skipped for a null array.
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeFileInMemory with ([BLjava/lang/String;): the encoded file bytes
        /// followed by the string argument.
        /// </summary>
        static IntPtr id_decodeFileInMemory_arrayBLjava_lang_String_;
        /// <summary>
        /// This method is used to read file data(such as jpg,png and so on) in memory(a byte array).
        /// </summary>
        /// <param name="p0">the image file data</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeFileInMemory", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeFileInMemory_arrayBLjava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeFileInMemory(byte[] p0, string p1)
        {
            #region generated jni code
            if (id_decodeFileInMemory_arrayBLjava_lang_String_ == IntPtr.Zero)
                id_decodeFileInMemory_arrayBLjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeFileInMemory", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // The whole encoded file is copied into a Java byte array for the call. The managed
            // array itself is not handed to Java.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // Virtual or nonvirtual dispatch, followed by conversion of the returned
                // TextResult array.
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeFileInMemory_arrayBLjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeFileInMemory", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // For a non-null array, the contents are copied back before the Java array is
                // deleted. Reversing these two calls would lose the copy source.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
                // The format string is freed unconditionally, because it was created regardless of
                // the array.
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the InputStream overload of decodeFileInMemory.
        /// </summary>
        static Delegate cb_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_Handler ()
        {
            if (cb_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_ == null)
                cb_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_);
            return cb_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: InputStreamInvoker wraps the Java InputStream as a managed Stream
        /// without taking the reference, so the override reads from the Java stream directly.
        /// </summary>
        private static IntPtr n_DecodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            System.IO.Stream p0 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeFileInMemory (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeFileInMemory with (Ljava/io/InputStream;Ljava/lang/String;). It is
        /// kept apart from the byte-array overload, because the descriptors differ.
        /// </summary>
        static IntPtr id_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_;
        /// <summary>
        /// This method is used to read file data(such as jpg,png and so on) from a stream.
        /// </summary>
        /// <param name="p0">the image file data</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeFileInMemory", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_Handler")]
        public virtual unsafe TextResult[] DecodeFileInMemory(System.IO.Stream p0, string p1)
        {
            #region generated jni code
            if (id_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeFileInMemory", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // InputStreamAdapter exposes the managed Stream as a Java InputStream local reference.
            // Java reads through it into p0 during the call.
            IntPtr native_p0 = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeFileInMemory_Ljava_io_InputStream_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeFileInMemory", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Frees both the stream adapter reference and the string reference after the call.
                // Closing or disposing p0 is left to the caller.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the Bitmap-only decodeImage overload. decodeImage has eight overloads
        /// here, each with its own cache.
        /// </summary>
        static Delegate cb_decodeImage_Landroid_graphics_Bitmap_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Landroid_graphics_Bitmap_Handler ()
        {
            if (cb_decodeImage_Landroid_graphics_Bitmap_ == null)
                cb_decodeImage_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Landroid_graphics_Bitmap_);
            return cb_decodeImage_Landroid_graphics_Bitmap_;
        }

        /// <summary>
        /// Override callback for DecodeImage(Bitmap): it wraps the Java bitmap without ownership
        /// and returns the managed results as a new Java array.
        /// </summary>
        private static IntPtr n_DecodeImage_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Android.Graphics.Bitmap p0 = global::Java.Lang.Object.GetObject<Android.Graphics.Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage taking only an android.graphics.Bitmap. It is protected, so
        /// outside code cannot call it directly.
        /// </summary>
        static IntPtr id_decodeImage_Landroid_graphics_Bitmap_;
        /// <summary>
        /// This method is used to decode the Bitmap on the Android platform
        /// </summary>
        /// <param name="p0">the Bitmap object to decode</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Landroid/graphics/Bitmap;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Landroid_graphics_Bitmap_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(Android.Graphics.Bitmap p0)
        {
            #region generated jni code
            if (id_decodeImage_Landroid_graphics_Bitmap_ == IntPtr.Zero)
                id_decodeImage_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Landroid/graphics/Bitmap;)[Lcom/dynamsoft/barcode/TextResult;");
            // One slot holding the bitmap's existing handle. With no temporary reference, this
            // method needs no try/finally.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            // Same dispatch rule; the returned Java array is converted to TextResult[] and its
            // local reference released.
            if (GetType () == ThresholdType)
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Landroid_graphics_Bitmap_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            else
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Landroid/graphics/Bitmap;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage with a Bitmap and a format string.
        /// </summary>
        static Delegate cb_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_Handler ()
        {
            if (cb_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_ == null)
                cb_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_);
            return cb_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it wraps the bitmap, copies the string, and returns the managed
        /// result as a Java array.
        /// </summary>
        private static IntPtr n_DecodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Android.Graphics.Bitmap p0 = global::Java.Lang.Object.GetObject<Android.Graphics.Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage (Landroid/graphics/Bitmap;Ljava/lang/String;). It differs from
        /// the Bitmap-only overload by the trailing string parameter.
        /// </summary>
        static IntPtr id_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_;
        /// <summary>
        /// This method is used to decode the Bitmap on the Android platform
        /// </summary>
        /// <param name="p0">the Bitmap object to decode</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(Android.Graphics.Bitmap p0, string p1)
        {
            #region generated jni code
            if (id_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Only the format string becomes a temporary reference. The bitmap goes through by its
            // own handle.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Landroid_graphics_Bitmap_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Landroid/graphics/Bitmap;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Releases the format string after the call, on all paths.
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking a single byte array.
        /// </summary>
        static Delegate cb_decodeImage_arrayB;
#pragma warning disable 0169
        static Delegate GetDecodeImage_arrayBHandler ()
        {
            if (cb_decodeImage_arrayB == null)
                cb_decodeImage_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_arrayB);
            return cb_decodeImage_arrayB;
        }

        /// <summary>
        /// Override callback: it copies the Java bytes into a managed array, calls the managed
        /// override, and copies any changes back afterwards.
        /// </summary>
        private static IntPtr n_DecodeImage_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeImage (p0));
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage with descriptor ([B): a byte array and no format string.
        /// </summary>
        static IntPtr id_decodeImage_arrayB;
        /// <summary>
        /// Deprecated. Use DecodeImage(Bitmap b) instead. This method is
        /// used to decode image data (such as jpg, png and so on) stroed in memory.
        /// </summary>
        /// <param name="p0">The binary image file.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "([B)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_arrayBHandler")]
        protected virtual unsafe TextResult[] DecodeImage(byte[] p0)
        {
            #region generated jni code
            if (id_decodeImage_arrayB == IntPtr.Zero)
                id_decodeImage_arrayB = JNIEnv.GetMethodID(class_ref, "decodeImage", "([B)[Lcom/dynamsoft/barcode/TextResult;");
            // Copies the encoded image bytes into a new Java array. The later copy-back means the
            // managed array afterwards reflects the Java array's final contents.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_arrayB, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "([B)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Only a non-null buffer is copied back and deleted. There is no other temporary
                // reference here, so the finally block has nothing else to free.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking a byte array and a string.
        /// </summary>
        static Delegate cb_decodeImage_arrayBLjava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_arrayBLjava_lang_String_Handler ()
        {
            if (cb_decodeImage_arrayBLjava_lang_String_ == null)
                cb_decodeImage_arrayBLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_arrayBLjava_lang_String_);
            return cb_decodeImage_arrayBLjava_lang_String_;
        }

        /// <summary>
        /// Override callback with the usual array handling: copy in, call the managed method, build
        /// the result array, copy back.
        /// </summary>
        private static IntPtr n_DecodeImage_arrayBLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeImage (p0, p1));
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage ([BLjava/lang/String;). It has the same parameter types as
        /// decodeFileInMemory's byte-array overload but a different Java name, so it is a separate
        /// lookup.
        /// </summary>
        static IntPtr id_decodeImage_arrayBLjava_lang_String_;
        /// <summary>
        /// Deprecated. Use DecodeImage(Bitmap b, String szFormat) instead. This method is
        /// used to decode image data (such as jpg, png and so on) stroed in memory.
        /// </summary>
        /// <param name="p0">The binary image file.</param>
        /// <param name="p1">One or a combination of 1-D barcodes, 2D barcodes
        ///         and/or postal codes.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_arrayBLjava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(byte[] p0, string p1)
        {
            #region generated jni code
            if (id_decodeImage_arrayBLjava_lang_String_ == IntPtr.Zero)
                id_decodeImage_arrayBLjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Two temporaries: a Java copy of the bytes and a Java string for the format.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_arrayBLjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "([BLjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // The array is synced back and deleted only when p0 is non-null. The format string
                // is deleted on the next line in every case.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking only an InputStream.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_io_InputStream_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_io_InputStream_Handler ()
        {
            if (cb_decodeImage_Ljava_io_InputStream_ == null)
                cb_decodeImage_Ljava_io_InputStream_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_io_InputStream_);
            return cb_decodeImage_Ljava_io_InputStream_;
        }

        /// <summary>
        /// Override callback: the Java stream is exposed to the managed override as a
        /// System.IO.Stream, without taking over the reference.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_io_InputStream_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            System.IO.Stream p0 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage (Ljava/io/InputStream;). Java reads the image data from the
        /// stream during the call.
        /// </summary>
        static IntPtr id_decodeImage_Ljava_io_InputStream_;
        /// <summary>
        /// This method is used to read file data(such as jpg,png and so on) from a stream.
        /// </summary>
        /// <param name="p0">the image file data</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Ljava/io/InputStream;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_io_InputStream_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(System.IO.Stream p0)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_io_InputStream_ == IntPtr.Zero)
                id_decodeImage_Ljava_io_InputStream_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/io/InputStream;)[Lcom/dynamsoft/barcode/TextResult;");
            // Wraps the managed stream as a Java InputStream for the length of the call. The
            // adapter's local reference is freed in finally.
            IntPtr native_p0 = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_io_InputStream_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/io/InputStream;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Releases the adapter reference, leaving the managed stream itself open.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage with an InputStream and a format string.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_io_InputStream_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_io_InputStream_Ljava_lang_String_Handler ()
        {
            if (cb_decodeImage_Ljava_io_InputStream_Ljava_lang_String_ == null)
                cb_decodeImage_Ljava_io_InputStream_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_io_InputStream_Ljava_lang_String_);
            return cb_decodeImage_Ljava_io_InputStream_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it wraps the stream, copies the string, and converts the managed
        /// results into a Java array.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_io_InputStream_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            System.IO.Stream p0 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage (Ljava/io/InputStream;Ljava/lang/String;).
        /// </summary>
        static IntPtr id_decodeImage_Ljava_io_InputStream_Ljava_lang_String_;
        /// <summary>
        /// This method is used to read file data(such as jpg,png and so on) from a stream.
        /// </summary>
        /// <param name="p0">the image file data</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_io_InputStream_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(System.IO.Stream p0, string p1)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_io_InputStream_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeImage_Ljava_io_InputStream_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Creates both temporaries before the try block: a Java adapter around the managed
            // stream, and the format string.
            IntPtr native_p0 = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_io_InputStream_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/io/InputStream;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Both temporaries are freed after Java returns, in creation order.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking a single string.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_lang_String_Handler ()
        {
            if (cb_decodeImage_Ljava_lang_String_ == null)
                cb_decodeImage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_lang_String_);
            return cb_decodeImage_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback for DecodeImage(string): it copies the string out of Java and returns
        /// the results as a Java array.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0));
        }
#pragma warning restore 0169

        static IntPtr id_decodeImage_Ljava_lang_String_;
        /// <summary>
        /// Binds the Java decodeImage overload that takes one string and returns a TextResult
        /// array. It is protected, so subclasses call it directly while other code cannot.
        /// </summary>
        [Android.Runtime.Register("decodeImage", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(string p0)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeImage_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // The string is the only argument and the only temporary reference. It is freed in the
            // finally block below.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Frees the argument string once the Java call and array conversion are done.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking two strings.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_decodeImage_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_decodeImage_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_lang_String_Ljava_lang_String_);
            return cb_decodeImage_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: both Java strings are converted without taking ownership before the
        /// managed method runs.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage (Ljava/lang/String;Ljava/lang/String;). Unlike DecodeFile,
        /// which has the same shape, this overload is protected.
        /// </summary>
        static IntPtr id_decodeImage_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// This method is used to decode image file (.jpg, .png and so on).
        /// </summary>
        /// <param name="p0">the image file</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_lang_String_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(string p0, string p1)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeImage_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Two temporary Java strings, both freed in the finally block.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/lang/String;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Releases both strings after the call, whatever its outcome.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage taking a java.nio.file.Path.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_nio_file_Path_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_nio_file_Path_Handler ()
        {
            if (cb_decodeImage_Ljava_nio_file_Path_ == null)
                cb_decodeImage_Ljava_nio_file_Path_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_nio_file_Path_);
            return cb_decodeImage_Ljava_nio_file_Path_;
        }

        /// <summary>
        /// Override callback: the Java Path object is wrapped as IPath, from the Java.Nio.FileNio
        /// namespace imported at the top, without taking ownership.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_nio_file_Path_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            IPath p0 = global::Java.Lang.Object.GetObject<IPath> (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0));
        }
#pragma warning restore 0169

        static IntPtr id_decodeImage_Ljava_nio_file_Path_;
        /// <summary>
        /// Binds decodeImage taking a java.nio.file.Path. The IPath wrapper passes its existing
        /// handle, so no temporary reference is created.
        /// </summary>
        [Android.Runtime.Register("decodeImage", "(Ljava/nio/file/Path;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_nio_file_Path_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(IPath p0)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_nio_file_Path_ == IntPtr.Zero)
                id_decodeImage_Ljava_nio_file_Path_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/nio/file/Path;)[Lcom/dynamsoft/barcode/TextResult;");
            // One slot holding the Path wrapper's handle. There is nothing to free afterwards, so
            // there is no try/finally.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            // Virtual call for an exact BarcodeReader, nonvirtual for subclasses. The returned
            // array is converted and released.
            if (GetType () == ThresholdType)
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_nio_file_Path_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            else
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/nio/file/Path;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeImage with a Path and a format string.
        /// </summary>
        static Delegate cb_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeImage_Ljava_nio_file_Path_Ljava_lang_String_Handler ()
        {
            if (cb_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_ == null)
                cb_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_DecodeImage_Ljava_nio_file_Path_Ljava_lang_String_);
            return cb_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it wraps the Path and copies the string, then returns the managed
        /// results to Java as a new array.
        /// </summary>
        private static IntPtr n_DecodeImage_Ljava_nio_file_Path_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            IPath p0 = global::Java.Lang.Object.GetObject<IPath> (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeImage (p0, p1));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeImage (Ljava/nio/file/Path;Ljava/lang/String;).
        /// </summary>
        static IntPtr id_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_;
        /// <summary>
        /// This method is used to decode image file (.jpg, .png and so on).
        /// </summary>
        /// <param name="p0">The image file's path.</param>
        /// <param name="p1">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeImage", "(Ljava/nio/file/Path;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeImage_Ljava_nio_file_Path_Ljava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeImage(IPath p0, string p1)
        {
            #region generated jni code
            if (id_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_ == IntPtr.Zero)
                id_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeImage", "(Ljava/nio/file/Path;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Only the format string needs a temporary reference. The Path goes through by its own
            // handle in slot 0.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeImage_Ljava_nio_file_Path_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeImage", "(Ljava/nio/file/Path;Ljava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Frees the format string, the sole temporary of this call.
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeRawImage with a byte array and four ints. The Func carries
        /// seven parameters before its IntPtr result.
        /// </summary>
        static Delegate cb_decodeRawImage_arrayBIIII;
#pragma warning disable 0169
        static Delegate GetDecodeRawImage_arrayBIIIIHandler ()
        {
            if (cb_decodeRawImage_arrayBIIII == null)
                cb_decodeRawImage_arrayBIIII = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr>) n_DecodeRawImage_arrayBIIII);
            return cb_decodeRawImage_arrayBIIII;
        }

        /// <summary>
        /// Override callback: the byte array is copied into managed memory, the four ints pass
        /// through unchanged, and the array is written back after the managed call.
        /// </summary>
        private static IntPtr n_DecodeRawImage_arrayBIIII (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeRawImage (p0, p1, p2, p3, p4));
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeRawImage ([BIIII): a byte array and four ints, with no format
        /// string, so five argument slots are filled.
        /// </summary>
        static IntPtr id_decodeRawImage_arrayBIIII;
        /// <summary>
        /// Deprecated. Use decodeBuffer(Object imageData, int stride, int width, int height, int format).
        /// </summary>
        /// <param name="p0">the byte array of pixels.</param>
        /// <param name="p1">width bytes.</param>
        /// <param name="p2">The width of the image.</param>
        /// <param name="p3">The height of the image.</param>
        /// <param name="p4">Color format, i.e. 1-bit, 8-bit gray scale, ABGR, RGGB...</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeRawImage", "([BIIII)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeRawImage_arrayBIIIIHandler")]
        protected virtual unsafe TextResult[] DecodeRawImage(byte[] p0, int p1, int p2, int p3, int p4)
        {
            #region generated jni code
            if (id_decodeRawImage_arrayBIIII == IntPtr.Zero)
                id_decodeRawImage_arrayBIIII = JNIEnv.GetMethodID(class_ref, "decodeRawImage", "([BIIII)[Lcom/dynamsoft/barcode/TextResult;");
            // Copies the raw pixel buffer into a Java byte array. The Java array has the same
            // length as p0, whatever the ints say about width, height or stride.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            try {
                // Five slots in descriptor order: 0 the array, then p1 to p4 as Java ints in slots
                // 1 to 4.
                JValue* __args = stackalloc JValue [5];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (p4);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeRawImage_arrayBIIII, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeRawImage", "([BIIII)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // For a non-null buffer, the Java array is copied back into p0 before it is
                // deleted. This is the only temporary in this overload.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeRawImage with a byte array, four ints and a string.
        /// </summary>
        static Delegate cb_decodeRawImage_arrayBIIIILjava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeRawImage_arrayBIIIILjava_lang_String_Handler ()
        {
            if (cb_decodeRawImage_arrayBIIIILjava_lang_String_ == null)
                cb_decodeRawImage_arrayBIIIILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr, IntPtr>) n_DecodeRawImage_arrayBIIIILjava_lang_String_);
            return cb_decodeRawImage_arrayBIIIILjava_lang_String_;
        }

        /// <summary>
        /// Override callback for the six-argument raw decode: array copy in, ints by value, string
        /// copied, result array returned, array copied back.
        /// </summary>
        private static IntPtr n_DecodeRawImage_arrayBIIIILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, IntPtr native_p5)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
            string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.NewArray (__this.DecodeRawImage (p0, p1, p2, p3, p4, p5));
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeRawImage ([BIIIILjava/lang/String;). It has the same descriptor as
        /// decodeBuffer but a different Java name, and is protected here.
        /// </summary>
        static IntPtr id_decodeRawImage_arrayBIIIILjava_lang_String_;
        /// <summary>
        /// This method is used to decode the image from the Buffer data directly
        /// </summary>
        /// <param name="p0">the image raw data in the form of byte[]</param>
        /// <param name="p1">the stride of the image data.</param>
        /// <param name="p2">width of image in pixel</param>
        /// <param name="p3">height of image in pixel</param>
        /// <param name="p4">pixel format of the data</param>
        /// <param name="p5">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeRawImage", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeRawImage_arrayBIIIILjava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeRawImage(byte[] p0, int p1, int p2, int p3, int p4, string p5)
        {
            #region generated jni code
            if (id_decodeRawImage_arrayBIIIILjava_lang_String_ == IntPtr.Zero)
                id_decodeRawImage_arrayBIIIILjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeRawImage", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Two temporaries: a Java copy of the pixel bytes and a Java string.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            IntPtr native_p5 = JNIEnv.NewString (p5);
            try {
                // Six slots: array, four ints, then the string in slot 5, matching the descriptor
                // exactly.
                JValue* __args = stackalloc JValue [6];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (p4);
                __args [5] = new JValue (native_p5);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeRawImage_arrayBIIIILjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeRawImage", "([BIIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Copy-back and deletion happen only for a non-null buffer. The string reference
                // is freed on the next line in every case.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }
                JNIEnv.DeleteLocalRef (native_p5);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for decodeRawImage reading pixels from an InputStream with four ints.
        /// </summary>
        static Delegate cb_decodeRawImage_Ljava_io_InputStream_IIII;
#pragma warning disable 0169
        static Delegate GetDecodeRawImage_Ljava_io_InputStream_IIIIHandler ()
        {
            if (cb_decodeRawImage_Ljava_io_InputStream_IIII == null)
                cb_decodeRawImage_Ljava_io_InputStream_IIII = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr>) n_DecodeRawImage_Ljava_io_InputStream_IIII);
            return cb_decodeRawImage_Ljava_io_InputStream_IIII;
        }

        /// <summary>
        /// Override callback: it wraps the Java stream as a managed Stream and passes the four ints
        /// unchanged to the managed method.
        /// </summary>
        private static IntPtr n_DecodeRawImage_Ljava_io_InputStream_IIII (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            System.IO.Stream p0 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeRawImage (p0, p1, p2, p3, p4));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeRawImage (Ljava/io/InputStream;IIII). A stream replaces the byte
        /// array, so nothing is copied back afterwards.
        /// </summary>
        static IntPtr id_decodeRawImage_Ljava_io_InputStream_IIII;
        /// <summary>
        /// Deprecated. Use decodeBuffer(Object imageData, int stride, int width, int height, int format).
        /// </summary>
        /// <param name="p0">the stream of pixels.</param>
        /// <param name="p1">width bytes.</param>
        /// <param name="p2">The width of the image.</param>
        /// <param name="p3">The height of the image.</param>
        /// <param name="p4">Color format, i.e. 1-bit, 8-bit gray scale, ABGR, RGGB...</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeRawImage", "(Ljava/io/InputStream;IIII)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeRawImage_Ljava_io_InputStream_IIIIHandler")]
        protected virtual unsafe TextResult[] DecodeRawImage(System.IO.Stream p0, int p1, int p2, int p3, int p4)
        {
            #region generated jni code
            if (id_decodeRawImage_Ljava_io_InputStream_IIII == IntPtr.Zero)
                id_decodeRawImage_Ljava_io_InputStream_IIII = JNIEnv.GetMethodID(class_ref, "decodeRawImage", "(Ljava/io/InputStream;IIII)[Lcom/dynamsoft/barcode/TextResult;");
            // Exposes the managed stream to Java through an adapter reference that lasts only for
            // this call.
            IntPtr native_p0 = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p0);
            try {
                // Five slots: the stream reference followed by p1 to p4 as Java ints.
                JValue* __args = stackalloc JValue [5];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (p4);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeRawImage_Ljava_io_InputStream_IIII, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeRawImage", "(Ljava/io/InputStream;IIII)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Frees the adapter reference. The managed stream stays with the caller.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for the stream-based decodeRawImage that also takes a string.
        /// </summary>
        static Delegate cb_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_;
#pragma warning disable 0169
        static Delegate GetDecodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_Handler ()
        {
            if (cb_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_ == null)
                cb_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr, IntPtr>) n_DecodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_);
            return cb_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_;
        }

        /// <summary>
        /// Override callback: stream wrapped, ints passed by value, string copied, results returned
        /// as a new Java array.
        /// </summary>
        private static IntPtr n_DecodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, IntPtr native_p5)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            System.IO.Stream p0 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.DecodeRawImage (p0, p1, p2, p3, p4, p5));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for decodeRawImage (Ljava/io/InputStream;IIIILjava/lang/String;).
        /// </summary>
        static IntPtr id_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_;
        /// <summary>
        /// This method is used to decode the image from the stream data directly
        /// </summary>
        /// <param name="p0">the image raw data in the form of a stream</param>
        /// <param name="p1">the stride of the image data.</param>
        /// <param name="p2">width of image in pixel</param>
        /// <param name="p3">height of image in pixel</param>
        /// <param name="p4">pixel format of the data</param>
        /// <param name="p5">For supported formats, please see BarcodeFormat.</param>
        /// <returns></returns>
        [Android.Runtime.Register("decodeRawImage", "(Ljava/io/InputStream;IIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;", "GetDecodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_Handler")]
        protected virtual unsafe TextResult[] DecodeRawImage(System.IO.Stream p0, int p1, int p2, int p3, int p4, string p5)
        {
            #region generated jni code
            if (id_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_ == IntPtr.Zero)
                id_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "decodeRawImage", "(Ljava/io/InputStream;IIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;");
            // Two temporaries: the stream adapter and the format string, both freed in finally.
            IntPtr native_p0 = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p0);
            IntPtr native_p5 = JNIEnv.NewString (p5);
            try {
                // Six slots: stream, four ints, then the format string, in descriptor order.
                JValue* __args = stackalloc JValue [6];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (p4);
                __args [5] = new JValue (native_p5);
                if (GetType () == ThresholdType)
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_decodeRawImage_Ljava_io_InputStream_IIIILjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
                else
                    return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "decodeRawImage", "(Ljava/io/InputStream;IIIILjava/lang/String;)[Lcom/dynamsoft/barcode/TextResult;"), __args), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            } finally {
                // Releases both temporaries, whatever the result of the decode call.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p5);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for getAllLocalizationResults, a no-argument callback returning an array
        /// reference.
        /// </summary>
        static Delegate cb_getAllLocalizationResults;
#pragma warning disable 0169
        static Delegate GetGetAllLocalizationResultsHandler ()
        {
            if (cb_getAllLocalizationResults == null)
                cb_getAllLocalizationResults = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllLocalizationResults);
            return cb_getAllLocalizationResults;
        }

        /// <summary>
        /// Override callback: it returns the managed LocalizationResult[] to Java as a new Java
        /// array.
        /// </summary>
        private static IntPtr n_GetAllLocalizationResults (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.GetAllLocalizationResults ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getAllLocalizationResults, descriptor
        /// ()[Lcom/dynamsoft/barcode/LocalizationResult;: no arguments, returning an array. The
        /// results come from the Java reader's state, not from anything passed in.
        /// </summary>
        static IntPtr id_getAllLocalizationResults;
        /// <summary>
        /// Get all localization estimation results.
        /// </summary>
        /// <returns>array of localization results.</returns>
        [Android.Runtime.Register("getAllLocalizationResults", "()[Lcom/dynamsoft/barcode/LocalizationResult;", "GetGetAllLocalizationResultsHandler")]
        public virtual unsafe LocalizationResult[] GetAllLocalizationResults()
        {
            #region generated jni code
            if (id_getAllLocalizationResults == IntPtr.Zero)
                id_getAllLocalizationResults = JNIEnv.GetMethodID(class_ref, "getAllLocalizationResults", "()[Lcom/dynamsoft/barcode/LocalizationResult;");
            // With no arguments there is nothing to free. The returned Java array is converted to
            // LocalizationResult[] and its reference released by GetArray.
            if (GetType () == ThresholdType)
                return (Com.Dynamsoft.Barcode.LocalizationResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_getAllLocalizationResults), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.LocalizationResult));
            else
                return (Com.Dynamsoft.Barcode.LocalizationResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAllLocalizationResults", "()[Lcom/dynamsoft/barcode/LocalizationResult;")), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.LocalizationResult));
            #endregion
        }

        /// <summary>
        /// Delegate cache for getAllParameterTemplateNames.
        /// </summary>
        static Delegate cb_getAllParameterTemplateNames;
#pragma warning disable 0169
        static Delegate GetGetAllParameterTemplateNamesHandler ()
        {
            if (cb_getAllParameterTemplateNames == null)
                cb_getAllParameterTemplateNames = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllParameterTemplateNames);
            return cb_getAllParameterTemplateNames;
        }

        /// <summary>
        /// Override callback: it converts the managed string[] into a Java String array for the
        /// caller.
        /// </summary>
        private static IntPtr n_GetAllParameterTemplateNames (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.GetAllParameterTemplateNames ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached method ID for getAllParameterTemplateNames with descriptor ()[Ljava/lang/String;.
        /// </summary>
        static IntPtr id_getAllParameterTemplateNames;
        /// <summary>
        /// Binds the Java method returning all template names. GetArray with typeof(string) turns
        /// the Java String array into a managed string[].
        /// </summary>
        [Android.Runtime.Register("getAllParameterTemplateNames", "()[Ljava/lang/String;", "GetGetAllParameterTemplateNamesHandler")]
        public virtual unsafe string[] GetAllParameterTemplateNames()
        {
            #region generated jni code
            if (id_getAllParameterTemplateNames == IntPtr.Zero)
                id_getAllParameterTemplateNames = JNIEnv.GetMethodID(class_ref, "getAllParameterTemplateNames", "()[Ljava/lang/String;");
            // Virtual or nonvirtual dispatch, then conversion of each Java string element into a
            // managed string.
            if (GetType () == ThresholdType)
                return (string[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_getAllParameterTemplateNames), JniHandleOwnership.TransferLocalRef, typeof (string));
            else
                return (string[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAllParameterTemplateNames", "()[Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef, typeof (string));
            #endregion
        }

        /// <summary>
        /// Delegate cache for getAllTextResults.
        /// </summary>
        static Delegate cb_getAllTextResults;
#pragma warning disable 0169
        static Delegate GetGetAllTextResultsHandler ()
        {
            if (cb_getAllTextResults == null)
                cb_getAllTextResults = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllTextResults);
            return cb_getAllTextResults;
        }

        /// <summary>
        /// Override callback: it packs the managed TextResult[] into a new Java array and returns
        /// it.
        /// </summary>
        private static IntPtr n_GetAllTextResults (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray (__this.GetAllTextResults ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getAllTextResults. It takes no input and returns TextResult objects held
        /// by the Java reader.
        /// </summary>
        static IntPtr id_getAllTextResults;
        /// <summary>
        /// Get all text results.
        /// </summary>
        /// <returns>array of barcode results.</returns>
        [Android.Runtime.Register("getAllTextResults", "()[Lcom/dynamsoft/barcode/TextResult;", "GetGetAllTextResultsHandler")]
        public virtual unsafe TextResult[] GetAllTextResults()
        {
            #region generated jni code
            if (id_getAllTextResults == IntPtr.Zero)
                id_getAllTextResults = JNIEnv.GetMethodID(class_ref, "getAllTextResults", "()[Lcom/dynamsoft/barcode/TextResult;");
            // No argument references here. Only the returned array needs converting and releasing.
            if (GetType () == ThresholdType)
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (  Handle, id_getAllTextResults), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            else
                return (Com.Dynamsoft.Barcode.TextResult[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAllTextResults", "()[Lcom/dynamsoft/barcode/TextResult;")), JniHandleOwnership.TransferLocalRef, typeof (Com.Dynamsoft.Barcode.TextResult));
            #endregion
        }

        /// <summary>
        /// Delegate cache for getTemplateSettings, which takes a string and returns a settings
        /// object.
        /// </summary>
        static Delegate cb_getTemplateSettings_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetTemplateSettings_Ljava_lang_String_Handler ()
        {
            if (cb_getTemplateSettings_Ljava_lang_String_ == null)
                cb_getTemplateSettings_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetTemplateSettings_Ljava_lang_String_);
            return cb_getTemplateSettings_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: the managed PublicParameterSettings is returned to Java through
        /// ToLocalJniHandle as a new local reference.
        /// </summary>
        private static IntPtr n_GetTemplateSettings_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GetTemplateSettings (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for getTemplateSettings
        /// (Ljava/lang/String;)Lcom/dynamsoft/barcode/PublicParameterSettings;: a template name in,
        /// one settings object out.
        /// </summary>
        static IntPtr id_getTemplateSettings_Ljava_lang_String_;
        /// <summary>
        /// Gets the settings of the named template.
        /// </summary>
        [Android.Runtime.Register("getTemplateSettings", "(Ljava/lang/String;)Lcom/dynamsoft/barcode/PublicParameterSettings;", "GetGetTemplateSettings_Ljava_lang_String_Handler")]
        public virtual unsafe PublicParameterSettings GetTemplateSettings(string p0)
        {
            #region generated jni code
            if (id_getTemplateSettings_Ljava_lang_String_ == IntPtr.Zero)
                id_getTemplateSettings_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "getTemplateSettings", "(Ljava/lang/String;)Lcom/dynamsoft/barcode/PublicParameterSettings;");
            // The template name is sent as a temporary Java string and freed in finally.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // GetObject with TransferLocalRef gives the returned settings reference to a
                // managed PublicParameterSettings wrapper, so no local reference is left behind.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicParameterSettings>(
                        JNIEnv.CallObjectMethod (  Handle, id_getTemplateSettings_Ljava_lang_String_, __args), 
                        JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicParameterSettings>(
                        JNIEnv.CallNonvirtualObjectMethod(  Handle, ThresholdClass, 
                            JNIEnv.GetMethodID (ThresholdClass, "getTemplateSettings", "(Ljava/lang/String;)Lcom/dynamsoft/barcode/PublicParameterSettings;"), __args), 
                        JniHandleOwnership.TransferLocalRef);
            } finally {
                // Frees the name string after the settings object has been wrapped.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for initLicense.
        /// </summary>
        static Delegate cb_initLicense_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetInitLicense_Ljava_lang_String_Handler ()
        {
            if (cb_initLicense_Ljava_lang_String_ == null)
                cb_initLicense_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_InitLicense_Ljava_lang_String_);
            return cb_initLicense_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it copies the string out of Java and calls the managed InitLicense,
        /// letting a subclass change licensing behaviour.
        /// </summary>
        private static void n_InitLicense_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.InitLicense (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for initLicense (Ljava/lang/String;)V: one string and no return value. Any
        /// failure shows up only as a Java exception.
        /// </summary>
        static IntPtr id_initLicense_Ljava_lang_String_;
        /// <summary>
        /// Initialize the license with online method
        /// </summary>
        /// <param name="p0">The license.</param>
        [Android.Runtime.Register("initLicense", "(Ljava/lang/String;)V", "GetInitLicense_Ljava_lang_String_Handler")]
        public virtual unsafe void InitLicense(string p0)
        {
            #region generated jni code
            if (id_initLicense_Ljava_lang_String_ == IntPtr.Zero)
                id_initLicense_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "initLicense", "(Ljava/lang/String;)V");
            // The license string is handed to Java as a temporary reference. The managed side does
            // not read or check it.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // Virtual for an exact BarcodeReader, nonvirtual for subclasses, using
                // base.Handle, which is the same handle as Handle.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_initLicense_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initLicense", "(Ljava/lang/String;)V"), __args);
            } finally {
                // Frees the temporary string whether the Java call succeeded or threw.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for initLicenseFromServer, which takes two strings.
        /// </summary>
        static Delegate cb_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetInitLicenseFromServer_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_InitLicenseFromServer_Ljava_lang_String_Ljava_lang_String_);
            return cb_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: both strings are copied from Java before the managed override runs.
        /// </summary>
        private static void n_InitLicenseFromServer_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.InitLicenseFromServer (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for initLicenseFromServer (Ljava/lang/String;Ljava/lang/String;)V. The call
        /// blocks for as long as the Java method takes, because the wrapper adds no threading of
        /// its own.
        /// </summary>
        static IntPtr id_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// Initialize the license with online method(not in UI Thread)
        /// </summary>
        /// <param name="p0">The first string argument of the Java method.</param>
        /// <param name="p1">The license.</param>
        [Android.Runtime.Register("initLicenseFromServer", "(Ljava/lang/String;Ljava/lang/String;)V", "GetInitLicenseFromServer_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void InitLicenseFromServer(string p0, string p1)
        {
            #region generated jni code
            if (id_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "initLicenseFromServer", "(Ljava/lang/String;Ljava/lang/String;)V");
            // Two temporary Java strings, made in argument order and both freed in finally.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_initLicenseFromServer_Ljava_lang_String_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initLicenseFromServer", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
            } finally {
                // Releases both string references after the Java method returns or throws.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for initRuntimeSettingsWithFile.
        /// </summary>
        static Delegate cb_initRuntimeSettingsWithFile_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetInitRuntimeSettingsWithFile_Ljava_lang_String_IHandler ()
        {
            if (cb_initRuntimeSettingsWithFile_Ljava_lang_String_I == null)
                cb_initRuntimeSettingsWithFile_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_InitRuntimeSettingsWithFile_Ljava_lang_String_I);
            return cb_initRuntimeSettingsWithFile_Ljava_lang_String_I;
        }

        /// <summary>
        /// Override callback: it copies the path string, passes the int p1 by value, and calls the
        /// managed method.
        /// </summary>
        private static void n_InitRuntimeSettingsWithFile_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.InitRuntimeSettingsWithFile (p0, p1);
        }
#pragma warning restore 0169

        static IntPtr id_initRuntimeSettingsWithFile_Ljava_lang_String_I;
        /// <summary>
        /// This method will refresh the settings of current instance from the file.
        /// </summary>
        /// <param name="p0">The full path of the file.</param>
        /// <param name="p1">If conflict, use the conflict mode.</param>
        [Android.Runtime.Register("initRuntimeSettingsWithFile", "(Ljava/lang/String;I)V", "GetInitRuntimeSettingsWithFile_Ljava_lang_String_IHandler")]
        public virtual unsafe void InitRuntimeSettingsWithFile(string p0, int p1)
        {
            #region generated jni code
            if (id_initRuntimeSettingsWithFile_Ljava_lang_String_I == IntPtr.Zero)
                id_initRuntimeSettingsWithFile_Ljava_lang_String_I = JNIEnv.GetMethodID(class_ref, "initRuntimeSettingsWithFile", "(Ljava/lang/String;I)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // Two slots: the path reference, then p1 as a Java int. The value is passed
                // unchecked, so any range rules are enforced in Java.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_initRuntimeSettingsWithFile_Ljava_lang_String_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initRuntimeSettingsWithFile", "(Ljava/lang/String;I)V"), __args);
            } finally {
                // Frees the path string. The int needs no cleanup.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for initRuntimeSettingsWithString.
        /// </summary>
        static Delegate cb_initRuntimeSettingsWithString_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetInitRuntimeSettingsWithString_Ljava_lang_String_IHandler ()
        {
            if (cb_initRuntimeSettingsWithString_Ljava_lang_String_I == null)
                cb_initRuntimeSettingsWithString_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_InitRuntimeSettingsWithString_Ljava_lang_String_I);
            return cb_initRuntimeSettingsWithString_Ljava_lang_String_I;
        }

        /// <summary>
        /// Override callback for InitRuntimeSettingsWithString: the string is copied out of Java
        /// and the int passes through.
        /// </summary>
        private static void n_InitRuntimeSettingsWithString_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.InitRuntimeSettingsWithString (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for initRuntimeSettingsWithString. It has the same descriptor as the file
        /// variant but a different name, so it is a separate lookup.
        /// </summary>
        static IntPtr id_initRuntimeSettingsWithString_Ljava_lang_String_I;
        /// <summary>
        /// This method will refresh the settings of current instance from the input string.
        /// </summary>
        /// <param name="p0">The settings string.</param>
        /// <param name="p1">If conflict, use the conflict mode.</param>
        [Android.Runtime.Register("initRuntimeSettingsWithString", "(Ljava/lang/String;I)V", "GetInitRuntimeSettingsWithString_Ljava_lang_String_IHandler")]
        public virtual unsafe void InitRuntimeSettingsWithString(string p0, int p1)
        {
            #region generated jni code
            if (id_initRuntimeSettingsWithString_Ljava_lang_String_I == IntPtr.Zero)
                id_initRuntimeSettingsWithString_Ljava_lang_String_I = JNIEnv.GetMethodID(class_ref, "initRuntimeSettingsWithString", "(Ljava/lang/String;I)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // Two slots: the settings text as a string reference, then the conflict mode as an
                // int.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_initRuntimeSettingsWithString_Ljava_lang_String_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initRuntimeSettingsWithString", "(Ljava/lang/String;I)V"), __args);
            } finally {
                // Releases the settings string after the call.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for loadSettings.
        /// </summary>
        static Delegate cb_loadSettings_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetLoadSettings_Ljava_lang_String_Handler ()
        {
            if (cb_loadSettings_Ljava_lang_String_ == null)
                cb_loadSettings_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadSettings_Ljava_lang_String_);
            return cb_loadSettings_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it copies the string argument and calls the managed LoadSettings.
        /// </summary>
        private static void n_LoadSettings_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.LoadSettings (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for loadSettings (Ljava/lang/String;)V. The string is passed through exactly
        /// as given, and the Java method parses it.
        /// </summary>
        static IntPtr id_loadSettings_Ljava_lang_String_;
        /// <summary>
        /// Loads a default template.
        /// </summary>
        /// <param name="p0">
        /// Format: directory=&lt;Specify where the settings files locate in the file system.&gt;
        /// &amp;mode=&lt;readBarcode, detectOneBarcode, recognizeNumber and so on.&gt;
        /// </param>
        [Android.Runtime.Register("loadSettings", "(Ljava/lang/String;)V", "GetLoadSettings_Ljava_lang_String_Handler")]
        public virtual unsafe void LoadSettings(string p0)
        {
            #region generated jni code
            if (id_loadSettings_Ljava_lang_String_ == IntPtr.Zero)
                id_loadSettings_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "loadSettings", "(Ljava/lang/String;)V");
            // The whole argument string becomes one Java string. No parsing or escaping is done on
            // the managed side.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_loadSettings_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadSettings", "(Ljava/lang/String;)V"), __args);
            } finally {
                // Frees the temporary string on every path.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for loadSettingsFromFile.
        /// </summary>
        static Delegate cb_loadSettingsFromFile_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetLoadSettingsFromFile_Ljava_lang_String_Handler ()
        {
            if (cb_loadSettingsFromFile_Ljava_lang_String_ == null)
                cb_loadSettingsFromFile_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadSettingsFromFile_Ljava_lang_String_);
            return cb_loadSettingsFromFile_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it copies the string argument and calls the managed
        /// LoadSettingsFromFile.
        /// </summary>
        private static void n_LoadSettingsFromFile_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.LoadSettingsFromFile (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached method ID for loadSettingsFromFile with descriptor (Ljava/lang/String;)V.
        /// </summary>
        static IntPtr id_loadSettingsFromFile_Ljava_lang_String_;
        /// <summary>
        /// Binds loadSettingsFromFile. The single string goes to Java as a temporary reference, and
        /// the managed side does not touch the file.
        /// </summary>
        [Android.Runtime.Register("loadSettingsFromFile", "(Ljava/lang/String;)V", "GetLoadSettingsFromFile_Ljava_lang_String_Handler")]
        public virtual unsafe void LoadSettingsFromFile(string p0)
        {
            #region generated jni code
            if (id_loadSettingsFromFile_Ljava_lang_String_ == IntPtr.Zero)
                id_loadSettingsFromFile_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "loadSettingsFromFile", "(Ljava/lang/String;)V");
            // The argument string becomes a local reference that the finally block deletes.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_loadSettingsFromFile_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadSettingsFromFile", "(Ljava/lang/String;)V"), __args);
            } finally {
                // Releases the string whether loading succeeded or threw.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for outputLicenseToString, a no-argument callback returning a string
        /// reference.
        /// </summary>
        static Delegate cb_outputLicenseToString;
#pragma warning disable 0169
        static Delegate GetOutputLicenseToStringHandler ()
        {
            if (cb_outputLicenseToString == null)
                cb_outputLicenseToString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_OutputLicenseToString);
            return cb_outputLicenseToString;
        }

        /// <summary>
        /// Override callback: the managed string result goes back to Java through NewString as a
        /// new Java string.
        /// </summary>
        private static IntPtr n_OutputLicenseToString (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.OutputLicenseToString ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for outputLicenseToString ()Ljava/lang/String;: no input, one string out.
        /// </summary>
        static IntPtr id_outputLicenseToString;
        /// <summary>
        /// Gets the license information as a string.
        /// </summary>
        [Android.Runtime.Register("outputLicenseToString", "()Ljava/lang/String;", "GetOutputLicenseToStringHandler")]
        public virtual unsafe string OutputLicenseToString()
        {
            #region generated jni code
            if (id_outputLicenseToString == IntPtr.Zero)
                id_outputLicenseToString = JNIEnv.GetMethodID(class_ref, "outputLicenseToString", "()Ljava/lang/String;");
            // GetString with TransferLocalRef copies the returned Java string into a managed
            // string and frees the Java reference. No other temporaries exist.
            if (GetType () == ThresholdType)
                return JNIEnv.GetString (JNIEnv.CallObjectMethod (  Handle, id_outputLicenseToString), JniHandleOwnership.TransferLocalRef);
            else
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "outputLicenseToString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            #endregion
        }

        /// <summary>
        /// Delegate cache for outputSettingsToFile, which takes two strings.
        /// </summary>
        static Delegate cb_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetOutputSettingsToFile_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OutputSettingsToFile_Ljava_lang_String_Ljava_lang_String_);
            return cb_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: both string arguments are copied from Java before the managed
        /// override runs.
        /// </summary>
        private static void n_OutputSettingsToFile_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OutputSettingsToFile (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for outputSettingsToFile (Ljava/lang/String;Ljava/lang/String;)V. Writing the
        /// file happens in Java, and nothing is returned.
        /// </summary>
        static IntPtr id_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// Writes the settings to a file.
        /// </summary>
        [Android.Runtime.Register("outputSettingsToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOutputSettingsToFile_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void OutputSettingsToFile(string p0, string p1)
        {
            #region generated jni code
            if (id_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "outputSettingsToFile", "(Ljava/lang/String;Ljava/lang/String;)V");
            // Two temporary Java strings for the two arguments.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (  Handle, id_outputSettingsToFile_Ljava_lang_String_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "outputSettingsToFile", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
            } finally {
                // Frees both strings after the call, in creation order.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for outputSettingsToString.
        /// </summary>
        static Delegate cb_outputSettingsToString_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetOutputSettingsToString_Ljava_lang_String_Handler ()
        {
            if (cb_outputSettingsToString_Ljava_lang_String_ == null)
                cb_outputSettingsToString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_OutputSettingsToString_Ljava_lang_String_);
            return cb_outputSettingsToString_Ljava_lang_String_;
        }

        /// <summary>
        /// Override callback: it copies the section name from Java and returns the managed result
        /// as a new Java string.
        /// </summary>
        private static IntPtr n_OutputSettingsToString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.OutputSettingsToString (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for outputSettingsToString (Ljava/lang/String;)Ljava/lang/String;.
        /// </summary>
        static IntPtr id_outputSettingsToString_Ljava_lang_String_;
        /// <summary>
        /// Gets the settings information in a format that is encoded in a string.
        /// </summary>
        /// <param name="p0">The name of the settings section to output.</param>
        /// <returns>The settings as a string.</returns>
        [Android.Runtime.Register("outputSettingsToString", "(Ljava/lang/String;)Ljava/lang/String;", "GetOutputSettingsToString_Ljava_lang_String_Handler")]
        public virtual unsafe string OutputSettingsToString(string p0)
        {
            #region generated jni code
            if (id_outputSettingsToString_Ljava_lang_String_ == IntPtr.Zero)
                id_outputSettingsToString_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "outputSettingsToString", "(Ljava/lang/String;)Ljava/lang/String;");
            // The section name becomes a temporary Java string, freed in finally.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // The returned Java string is copied into a managed string, and its reference is
                // released through TransferLocalRef.
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (  Handle, id_outputSettingsToString_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "outputSettingsToString", "(Ljava/lang/String;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                // Releases the argument string after the result has been copied out.
                JNIEnv.DeleteLocalRef (native_p0);
            }
            #endregion
        }

        /// <summary>
        /// Delegate cache for resetRuntimeSettings, a callback with no arguments and no result.
        /// </summary>
        static Delegate cb_resetRuntimeSettings;
#pragma warning disable 0169
        static Delegate GetResetRuntimeSettingsHandler ()
        {
            if (cb_resetRuntimeSettings == null)
                cb_resetRuntimeSettings = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetRuntimeSettings);
            return cb_resetRuntimeSettings;
        }

        /// <summary>
        /// Override callback: it looks up the managed wrapper and calls ResetRuntimeSettings, so a
        /// subclass override runs.
        /// </summary>
        private static void n_ResetRuntimeSettings (IntPtr jnienv, IntPtr native__this)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ResetRuntimeSettings ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for resetRuntimeSettings ()V. With no arguments and no result, this is the
        /// simplest call pattern in the class, which is why the method is not marked unsafe.
        /// </summary>
        static IntPtr id_resetRuntimeSettings;
        /// <summary>
        /// Sets the default settings.
        /// </summary>
        [Android.Runtime.Register("resetRuntimeSettings", "()V", "GetResetRuntimeSettingsHandler")]
        public virtual void ResetRuntimeSettings()
        {
            #region generated jni code
            if (id_resetRuntimeSettings == IntPtr.Zero)
                id_resetRuntimeSettings = JNIEnv.GetMethodID(class_ref, "resetRuntimeSettings", "()V");
            // No arguments and no references to manage. Only the dispatch choice between a virtual
            // and a nonvirtual call is made.
            if (GetType () == ThresholdType)
                JNIEnv.CallVoidMethod (  Handle, id_resetRuntimeSettings);
            else
                JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "resetRuntimeSettings", "()V"));
            #endregion
        }

        /// <summary>
        /// Delegate cache for setTemplateSettings, taking a PublicParameterSettings object.
        /// </summary>
        static Delegate cb_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_;
#pragma warning disable 0169
        static Delegate GetSetTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_Handler ()
        {
            if (cb_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_ == null)
                cb_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_);
            return cb_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_;
        }

        /// <summary>
        /// Override callback: the Java settings object is wrapped as PublicParameterSettings
        /// without ownership and handed to the managed method.
        /// </summary>
        private static void n_SetTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Com.Dynamsoft.Barcode.PublicParameterSettings p0 = global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicParameterSettings> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetTemplateSettings (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for setTemplateSettings (Lcom/dynamsoft/barcode/PublicParameterSettings;)V.
        /// </summary>
        static IntPtr id_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_;
        /// <summary>
        /// Sets the template settings.
        /// </summary>
        [Android.Runtime.Register("setTemplateSettings", "(Lcom/dynamsoft/barcode/PublicParameterSettings;)V", "GetSetTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_Handler")]
        public virtual unsafe void SetTemplateSettings(Com.Dynamsoft.Barcode.PublicParameterSettings p0)
        {
            #region generated jni code
            if (id_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_ == IntPtr.Zero)
                id_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_ = JNIEnv.GetMethodID(class_ref, "setTemplateSettings", "(Lcom/dynamsoft/barcode/PublicParameterSettings;)V");
            // One slot holding the settings wrapper's own handle. No temporary reference is
            // created, so there is no try/finally.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            // Passes the settings object to Java by reference, as an ordinary virtual or
            // nonvirtual call.
            if (GetType () == ThresholdType)
                JNIEnv.CallVoidMethod (  Handle, id_setTemplateSettings_Lcom_dynamsoft_barcode_PublicParameterSettings_, __args);
            else
                JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTemplateSettings", "(Lcom/dynamsoft/barcode/PublicParameterSettings;)V"), __args);
            #endregion
        }

        /// <summary>
        /// Delegate cache for updateRuntimeSettings.
        /// </summary>
        static Delegate cb_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_;
#pragma warning disable 0169
        static Delegate GetUpdateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_Handler ()
        {
            if (cb_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_ == null)
                cb_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UpdateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_);
            return cb_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_;
        }

        /// <summary>
        /// Override callback: it wraps the incoming PublicRuntimeSettings reference and calls the
        /// managed UpdateRuntimeSettings.
        /// </summary>
        private static void n_UpdateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            BarcodeReader __this = global::Java.Lang.Object.GetObject<BarcodeReader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Com.Dynamsoft.Barcode.PublicRuntimeSettings p0 = global::Java.Lang.Object.GetObject<Com.Dynamsoft.Barcode.PublicRuntimeSettings> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UpdateRuntimeSettings (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID for updateRuntimeSettings (Lcom/dynamsoft/barcode/PublicRuntimeSettings;)V.
        /// </summary>
        static IntPtr id_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_;
        /// <summary>
        /// Updates the runtime settings.
        /// </summary>
        [Android.Runtime.Register("updateRuntimeSettings", "(Lcom/dynamsoft/barcode/PublicRuntimeSettings;)V", "GetUpdateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_Handler")]
        public virtual unsafe void UpdateRuntimeSettings(Com.Dynamsoft.Barcode.PublicRuntimeSettings p0)
        {
            #region generated jni code
            if (id_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_ == IntPtr.Zero)
                id_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_ = JNIEnv.GetMethodID(class_ref, "updateRuntimeSettings", "(Lcom/dynamsoft/barcode/PublicRuntimeSettings;)V");
            // A single slot carrying the settings wrapper's handle. The Java method receives that
            // same Java object, not a copy made here.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            // Same dispatch rule as the other setters. Nothing is freed afterwards, because no
            // temporary reference was made.
            if (GetType () == ThresholdType)
                JNIEnv.CallVoidMethod (  Handle, id_updateRuntimeSettings_Lcom_dynamsoft_barcode_PublicRuntimeSettings_, __args);
            else
                JNIEnv.CallNonvirtualVoidMethod (  base.Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateRuntimeSettings", "(Lcom/dynamsoft/barcode/PublicRuntimeSettings;)V"), __args);
            #endregion
        }
        /// <summary>
        /// Binds the Java inner class BarcodeReader$BarcodeGetLicenseTask, where $ separates outer
        /// and inner class names in JNI. It derives from Android.OS.AsyncTask and follows the same
        /// caching, dispatch and callback pattern as its outer class.
        /// </summary>
        [Android.Runtime.Register ("com/dynamsoft/barcode/BarcodeReader$BarcodeGetLicenseTask", DoNotGenerateAcw=true)]
        public            class BarcodeGetLicenseTask : Android.OS.AsyncTask {
            /// <summary>
            /// Declared new so this type keeps its own class handle cache instead of the one
            /// inherited from AsyncTask. Sharing that cache would resolve method IDs against the
            /// wrong Java class.
            /// </summary>
            internal static new IntPtr java_class_handle;
            /// <summary>
            /// Resolves the inner class by its $-qualified name. All of this type's method IDs are
            /// looked up against this reference.
            /// </summary>
            internal static new IntPtr class_ref {
                get { return JNIEnv.FindClass ("com/dynamsoft/barcode/BarcodeReader$BarcodeGetLicenseTask", ref java_class_handle); }
            }

            /// <summary>
            /// Makes the virtual-versus-nonvirtual check use the inner class, so a managed subclass
            /// of the task calls the inner class's own Java methods.
            /// </summary>
            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }
                    
            /// <summary>
            /// Calls from an exact BarcodeGetLicenseTask dispatch virtually, and calls from any
            /// further subclass dispatch nonvirtually.
            /// </summary>
            protected override global::System.Type ThresholdType {
                get { return typeof (BarcodeReader.BarcodeGetLicenseTask); }
            }
                    
            /// <summary>
            /// Used by the runtime to wrap a task object that already exists in Java. The class has
            /// no public constructor here.
            /// </summary>
            protected BarcodeGetLicenseTask (IntPtr javaReference, JniHandleOwnership transfer) : 
                    base (javaReference, transfer)
            {
            }
                    
            /// <summary>
            /// Delegate cache for the general doInBackground(Object[]) callback inherited from
            /// AsyncTask.
            /// </summary>
            static Delegate cb_doInBackground_arrayLjava_lang_Object_;
#pragma warning disable 0169
            static Delegate GetDoInBackground_arrayLjava_lang_Object_Handler ()
            {
                if (cb_doInBackground_arrayLjava_lang_Object_ == null)
                    cb_doInBackground_arrayLjava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Object_);
                return cb_doInBackground_arrayLjava_lang_Object_;
            }
            
            /// <summary>
            /// Override callback: the Java Object array is copied into managed form, the managed
            /// DoInBackground runs, and the array is written back afterwards.
            /// </summary>
            private static IntPtr n_DoInBackground_arrayLjava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                BarcodeReader.BarcodeGetLicenseTask __this = global::Java.Lang.Object.GetObject<BarcodeReader.BarcodeGetLicenseTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                global::Java.Lang.Object[] p0 = (global::Java.Lang.Object[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Object));
                // Converts the managed return value into a new Java local reference for the
                // caller.
                IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DoInBackground (p0));
                // Copies the managed array back into the Java array so any element changes made by
                // the override reach Java. Skipped for a null array.
                if (p0 != null)
                    JNIEnv.CopyArray (p0, native_p0);
                return __ret;
            }
#pragma warning restore 0169
                    
            /// <summary>
            /// Method ID for doInBackground ([Ljava/lang/Object;)Ljava/lang/Object;: an Object
            /// array in, one Object out.
            /// </summary>
            static IntPtr id_doInBackground_arrayLjava_lang_Object_;
            /// <summary>
            /// Overrides AsyncTask's general DoInBackground. params lets callers pass any number of
            /// Java objects, which are copied into a Java Object array for the call.
            /// </summary>
            [Android.Runtime.Register ("doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;", "GetDoInBackground_arrayLjava_lang_Object_Handler")]
            protected override unsafe global::Java.Lang.Object DoInBackground (params global::Java.Lang.Object[] p0)
            {
                if (id_doInBackground_arrayLjava_lang_Object_ == IntPtr.Zero)
                    id_doInBackground_arrayLjava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;");
                // Builds a Java Object array from p0. Each element's reference is stored in the
                // array.
                IntPtr native_p0 = JNIEnv.NewArray (p0);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_p0);
                    // Exact type: a virtual call on the inner class. Subclass: a nonvirtual call
                    // on ThresholdClass. GetObject takes over the returned reference.
                    if (GetType () == ThresholdType)
                        return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (  Handle, id_doInBackground_arrayLjava_lang_Object_, __args), JniHandleOwnership.TransferLocalRef);
                    else
                        return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Object;)Ljava/lang/Object;"), __args), JniHandleOwnership.TransferLocalRef);
                } finally {
                    // For non-null params, the Java array is copied back before it is deleted, so
                    // elements replaced on the Java side show up in p0.
                    if (p0 != null) {
                        JNIEnv.CopyArray (native_p0, p0);
                        JNIEnv.DeleteLocalRef (native_p0);
                    }
                }
            }
        
            /// <summary>
            /// Delegate cache for the typed doInBackground(Void[]) callback, which returns a Map.
            /// </summary>
            static Delegate cb_doInBackground_arrayLjava_lang_Void_;
#pragma warning disable 0169
            static Delegate GetDoInBackground_arrayLjava_lang_Void_Handler ()
            {
                if (cb_doInBackground_arrayLjava_lang_Void_ == null)
                    cb_doInBackground_arrayLjava_lang_Void_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoInBackground_arrayLjava_lang_Void_);
                return cb_doInBackground_arrayLjava_lang_Void_;
            }
            
            /// <summary>
            /// Override callback: a Java Void array is copied into managed form, and the managed
            /// dictionary result is converted to a Java Map.
            /// </summary>
            private static IntPtr n_DoInBackground_arrayLjava_lang_Void_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                BarcodeReader.BarcodeGetLicenseTask __this = global::Java.Lang.Object.GetObject<BarcodeReader.BarcodeGetLicenseTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                global::Java.Lang.Void[] p0 = (global::Java.Lang.Void[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Void));
                // ToLocalJniHandle produces a java.util.Map reference from the managed dictionary,
                // matching the Map result in the descriptor.
                IntPtr __ret = JavaDictionary<string, string>.ToLocalJniHandle (__this.DoInBackground (p0));
                if (p0 != null)
                    JNIEnv.CopyArray (p0, native_p0);
                return __ret;
            }
#pragma warning restore 0169
                    
            /// <summary>
            /// Method ID for doInBackground ([Ljava/lang/Void;)Ljava/util/Map;. It differs from the
            /// Object overload by both parameter and return type, so JNI treats it as a separate
            /// method.
            /// </summary>
            static IntPtr id_doInBackground_arrayLjava_lang_Void_;
            /// <summary>
            /// Binds the typed doInBackground. The Java Map result is exposed as
            /// IDictionary&lt;string, string&gt; through JavaDictionary.
            /// </summary>
            [Android.Runtime.Register ("doInBackground", "([Ljava/lang/Void;)Ljava/util/Map;", "GetDoInBackground_arrayLjava_lang_Void_Handler")]
            protected unsafe virtual global::System.Collections.Generic.IDictionary<string, string> DoInBackground (params global::Java.Lang.Void[] p0)
            {
                if (id_doInBackground_arrayLjava_lang_Void_ == IntPtr.Zero)
                    id_doInBackground_arrayLjava_lang_Void_ = JNIEnv.GetMethodID (class_ref, "doInBackground", "([Ljava/lang/Void;)Ljava/util/Map;");
                // Makes a Java Void array from the managed one for the duration of the call.
                IntPtr native_p0 = JNIEnv.NewArray (p0);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_p0);
                    // FromJniHandle with TransferLocalRef wraps the returned Map as a managed
                    // dictionary and takes over its reference.
                    if (GetType () == ThresholdType)
                        return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (  Handle, id_doInBackground_arrayLjava_lang_Void_, __args), JniHandleOwnership.TransferLocalRef);
                    else
                        return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doInBackground", "([Ljava/lang/Void;)Ljava/util/Map;"), __args), JniHandleOwnership.TransferLocalRef);
                } finally {
                    // Syncs the Void array back and deletes it, but only when p0 is non-null.
                    if (p0 != null) {
                        JNIEnv.CopyArray (native_p0, p0);
                        JNIEnv.DeleteLocalRef (native_p0);
                    }
                }
            }
        
            /// <summary>
            /// Delegate cache for the onPostExecute(Map) callback.
            /// </summary>
            static Delegate cb_onPostExecute_Ljava_util_Map_;
#pragma warning disable 0169
            static Delegate GetOnPostExecute_Ljava_util_Map_Handler ()
            {
                if (cb_onPostExecute_Ljava_util_Map_ == null)
                    cb_onPostExecute_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPostExecute_Ljava_util_Map_);
                return cb_onPostExecute_Ljava_util_Map_;
            }
            
            /// <summary>
            /// Override callback: the incoming Java Map is wrapped as IDictionary&lt;string,
            /// string&gt; without taking ownership, then passed to the managed OnPostExecute.
            /// </summary>
            private static void n_OnPostExecute_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                BarcodeReader.BarcodeGetLicenseTask __this = global::Java.Lang.Object.GetObject<BarcodeReader.BarcodeGetLicenseTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                global::System.Collections.Generic.IDictionary<string, string> p0 = JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnPostExecute (p0);
            }
#pragma warning restore 0169
            
            /// <summary>
            /// Method ID for onPostExecute (Ljava/util/Map;)V: a Map in, nothing returned.
            /// </summary>
            static IntPtr id_onPostExecute_Ljava_util_Map_;
            /// <summary>
            /// Binds onPostExecute, which receives the map produced by the typed DoInBackground.
            /// The managed dictionary is turned into a Java Map for the call.
            /// </summary>
            [Android.Runtime.Register ("onPostExecute", "(Ljava/util/Map;)V", "GetOnPostExecute_Ljava_util_Map_Handler")]
            protected unsafe virtual void OnPostExecute (global::System.Collections.Generic.IDictionary<string, string> p0)
            {
                if (id_onPostExecute_Ljava_util_Map_ == IntPtr.Zero)
                    id_onPostExecute_Ljava_util_Map_ = JNIEnv.GetMethodID (class_ref, "onPostExecute", "(Ljava/util/Map;)V");
                // Converts p0 into a Java Map local reference before the try block, so the finally
                // block can always delete it.
                IntPtr native_p0 = JavaDictionary<string, string>.ToLocalJniHandle (p0);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_p0);
                    // Virtual for an exact BarcodeGetLicenseTask, otherwise a nonvirtual call on
                    // the inner class's own implementation.
                    if (GetType () == ThresholdType)
                        JNIEnv.CallVoidMethod (  Handle, id_onPostExecute_Ljava_util_Map_, __args);
                    else
                        JNIEnv.CallNonvirtualVoidMethod (  Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPostExecute", "(Ljava/util/Map;)V"), __args);
                } finally {
                    // Releases the Map reference after the Java call returns or throws.
                    JNIEnv.DeleteLocalRef (native_p0);
                }
            }
        }
    }
}
