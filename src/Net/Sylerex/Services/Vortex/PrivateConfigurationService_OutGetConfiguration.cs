/*
 * Result type of "getConfiguration": a closed three-case union. The found configuration comes back
 * as VortexConfiguration, and the failures are NotExistConfigFailure and CommonFailure. Each
 * nested case wraps a value of the type of the same name, and the visitor's overloads are chosen
 * by the concrete case. Because the case names hide the outer types inside this class, the wrapped
 * types are always written fully qualified. The unqualified names in the visitor interface refer
 * to the nested wrappers.
 */
using IRT;



namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		[Newtonsoft.Json.JsonConverterAttribute(typeof(OutGetConfiguration_JsonNetConverter))]
		public abstract class OutGetConfiguration {

        public abstract void Visit(IOutGetConfigurationVisitor visitor);
        
				/* Generic visitor pattern: */
				public interface IOutGetConfigurationVisitor {
                    
                    void Visit(VortexConfiguration visitor);
				
                    void Visit(NotExistConfigFailure visitor);
				
                    void Visit(CommonFailure visitor);
					
				}
				
				/// <summary>
				/// The private constructor limits subclasses to these nested cases, so a visitor
				/// that handles all three overloads covers every possible result.
				/// </summary>
				private OutGetConfiguration() {}
					
            /// <summary>
            /// This is the success case, and its Value is the stored configuration.
            /// </summary>
            public sealed class VortexConfiguration : OutGetConfiguration {
                public VortexConfiguration(Net.Sylerex.Services.Vortex.VortexConfiguration value) { Value = value; }
                public Net.Sylerex.Services.Vortex.VortexConfiguration Value { get; private set; }

                public override void Visit(IOutGetConfigurationVisitor visitor) { visitor.Visit(this); }

                public static explicit operator Net.Sylerex.Services.Vortex.VortexConfiguration(VortexConfiguration m) {
                    return m.Value; }
                    public static explicit operator VortexConfiguration(Net.Sylerex.Services.Vortex.VortexConfiguration m) {
                        return new VortexConfiguration(m);
                    }
                    
            }

        
            /// <summary>
            /// This is the "not found" case, which wraps the field-less failure type of the same
            /// name.
            /// </summary>
            public sealed class NotExistConfigFailure : OutGetConfiguration {
                public NotExistConfigFailure(Net.Sylerex.Services.Vortex.NotExistConfigFailure value) { Value = value; }
                public Net.Sylerex.Services.Vortex.NotExistConfigFailure Value { get; private set; }

                public override void Visit(IOutGetConfigurationVisitor visitor) { visitor.Visit(this); }

                public static explicit operator Net.Sylerex.Services.Vortex.NotExistConfigFailure(NotExistConfigFailure m) {
                    return m.Value; }
                    public static explicit operator NotExistConfigFailure(Net.Sylerex.Services.Vortex.NotExistConfigFailure m) {
                        return new NotExistConfigFailure(m);
                    }
                    
            }

        
            /// <summary>
            /// This is the general failure case, which wraps the shared CommonFailure.
            /// </summary>
            public sealed class CommonFailure : OutGetConfiguration {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutGetConfigurationVisitor visitor) { visitor.Visit(this); }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value; }
                    /// <summary>
                    /// Wrapping always allocates a new case object, and unwrapping returns the
                    /// wrapped reference itself.
                    /// </summary>
                    public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                        return new CommonFailure(m);
                    }
                    
            }

        
    }
    }
}
