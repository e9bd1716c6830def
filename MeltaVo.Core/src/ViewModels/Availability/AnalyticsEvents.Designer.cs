namespace MeltaVo.Core.ViewModels.Availability {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AnalyticsEvents {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AnalyticsEvents() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeltaVo.Core.ViewModels.Availability.AnalyticsEvents", typeof(AnalyticsEvents).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string event_add_availability_request_success {
            get {
                return ResourceManager.GetString("event_add_availability_request_success", resourceCulture);
            }
        }
        
        internal static string event_add_unavailable_request_success {
            get {
                return ResourceManager.GetString("event_add_unavailable_request_success", resourceCulture);
            }
        }
        
        internal static string event_cancel_availability_request {
            get {
                return ResourceManager.GetString("event_cancel_availability_request", resourceCulture);
            }
        }
        
        internal static string event_show_current_week {
            get {
                return ResourceManager.GetString("event_show_current_week", resourceCulture);
            }
        }
        
        internal static string event_tap_to_new_availability_request {
            get {
                return ResourceManager.GetString("event_tap_to_new_availability_request", resourceCulture);
            }
        }
        
        internal static string event_tap_to_next_week {
            get {
                return ResourceManager.GetString("event_tap_to_next_week", resourceCulture);
            }
        }
        
        internal static string event_tap_to_previous_week {
            get {
                return ResourceManager.GetString("event_tap_to_previous_week", resourceCulture);
            }
        }
        
        internal static string event_view_availability_detail {
            get {
                return ResourceManager.GetString("event_view_availability_detail", resourceCulture);
            }
        }
        
        internal static string parameter_unavailable_reason {
            get {
                return ResourceManager.GetString("parameter_unavailable_reason", resourceCulture);
            }
        }
    }
}
