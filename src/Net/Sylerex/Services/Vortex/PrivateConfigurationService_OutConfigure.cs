/*
 * Result type of "configure": a closed two-case union of CommonSuccess or CommonFailure, each
 * wrapping the shared type of the same name. Callers branch with the visitor, whose Visit overload
 * is picked by the concrete case, or with type tests like the ones the converter uses. Explicit
 * operators convert between each case and the shared value it wraps.
 */
using IRT;



namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		[Newtonsoft.Json.JsonConverterAttribute(typeof(OutConfigure_JsonNetConverter))]
		public abstract class OutConfigure {

        public abstract void Visit(IOutConfigureVisitor visitor);
        
				/* Generic visitor pattern: */
				public interface IOutConfigureVisitor {
                    
                    void Visit(CommonSuccess visitor);
				
                    void Visit(CommonFailure visitor);
					
				}
				
				/// <summary>
				/// The private constructor means only the nested classes can derive from
				/// OutConfigure, so these two cases are the complete set.
				/// </summary>
				private OutConfigure() {}
					
            /// <summary>
            /// Inside OutConfigure this name hides the shared CommonSuccess type, so the shared
            /// type is written with its full namespace.
            /// </summary>
            public sealed class CommonSuccess : OutConfigure {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

                /// <summary>
                /// Passing this selects the visitor overload for this case at compile time.
                /// </summary>
                public override void Visit(IOutConfigureVisitor visitor) { visitor.Visit(this); }

                /// <summary>
                /// Unwrapping returns the stored reference, and wrapping creates a new case object
                /// around the given value.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
                    return m.Value; }
                    public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
                        return new CommonSuccess(m);
                    }
                    
            }

        
            public sealed class CommonFailure : OutConfigure {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutConfigureVisitor visitor) { visitor.Visit(this); }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value; }
                    public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                        return new CommonFailure(m);
                    }
                    
            }

        
    }
    }
}
