/*
 * Builds in-memory Experiment objects through fluent builders. Experiment creates an Experiment
 * with fixed defaults and wraps it in ExperimentData, whose setters change that one object and
 * return the builder, so calls chain until Get hands the object back. Variant wraps a new
 * ExperimentVariant in VariantData, whose Treatment overloads append typed ExperimentTreatment
 * entries to it. Target and Segment produce constant Boolean literal conditions, true or false,
 * for targeting and segment structures. The builders hold references rather than copies, so
 * changes made after a variant or experiment is handed over still show in it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentMock
    {
        /// <summary>
        /// Fluent wrapper around one ExperimentVariant; every Treatment call adds to that same
        /// variant and returns this wrapper.
        /// </summary>
        public class VariantData
        {
            private ExperimentVariant variant;

            public VariantData(ExperimentVariant variant)
            {
                this.variant = variant;
            }

            /// <summary>
            /// The public overloads for int, double, string and bool take one to three values and
            /// pass them to the private generic method of the same arity. The explicit type
            /// argument fixes T, so the runtime checks there pick the matching ConfigDataType.
            /// </summary>
            public VariantData Treatment(string path, int v1)
            {
                return Treatment<int>(path, v1);
            }

            public VariantData Treatment(string path, int v1, int v2)
            {
                return Treatment<int>(path, v1, v2);
            }

            public VariantData Treatment(string path, int v1, int v2, int v3)
            {
                return Treatment<int>(path, v1, v2, v3);
            }

            public VariantData Treatment(string path, double v1)
            {
                return Treatment<double>(path, v1);
            }

            public VariantData Treatment(string path, double v1, double v2)
            {
                return Treatment<double>(path, v1, v2);
            }

            public VariantData Treatment(string path, double v1, double v2, double v3)
            {
                return Treatment<double>(path, v1, v2, v3);
            }

            public VariantData Treatment(string path, string v1)
            {
                return Treatment<string>(path, v1);
            }

            public VariantData Treatment(string path, string v1, string v2)
            {
                return Treatment<string>(path, v1, v2);
            }

            public VariantData Treatment(string path, string v1, string v2, string v3)
            {
                return Treatment<string>(path, v1, v2, v3);
            }

            public VariantData Treatment(string path, bool v1)
            {
                return Treatment<bool>(path, v1);
            }

            public VariantData Treatment(string path, bool v1, bool v2)
            {
                return Treatment<bool>(path, v1, v2);
            }

            public VariantData Treatment(string path, bool v1, bool v2, bool v3)
            {
                return Treatment<bool>(path, v1, v2, v3);
            }

            public VariantData Treatment(string path, TGBinaryInfo v1)
            {
                return Treatment<TGBinaryInfo>(path, v1);
            }

            /// <summary>
            /// Builds the binary value inline, with Name set to the decimal text of fileId, so
            /// fileId 42 gives Name "42".
            /// </summary>
            public VariantData Treatment(string path, int fileId, string location, int fileVersion)
            {
                return Treatment<TGBinaryInfo>(path, new TGBinaryInfo {FileId = fileId, Location = location, Name = fileId.ToString(), Version = fileVersion});
            }

            /// <summary>
            /// Creates one treatment with a single value. Each call appends, so two calls with the
            /// same path leave two treatments on the variant rather than replacing the first.
            /// </summary>
            private VariantData Treatment<T>(string path, T v1)
            {
                // Number is the fallback when v1 matches none of the checks below, and that
                // includes a null v1, since an is-check on null is false.
                var type = ConfigDataType.Number;

                if (v1 is int || v1 is double) type = ConfigDataType.Number;
                if (v1 is bool) type = ConfigDataType.Boolean;
                if (v1 is string) type = ConfigDataType.Text;
                if (v1 is TGBinaryInfo) type = ConfigDataType.Binary;

                // The chosen type and the value converted to a JToken go to ConfigElement.Create,
                // so the treatment's Type and its value always share this type.
                var cfgVar = ConfigElement.Create(type, JToken.FromObject(v1));

                variant.Treatments.Add(new ExperimentTreatment{
                    Path = path,
                    Type = type,
                    Values = new[] {cfgVar}
                });

                return this;
            }

            /// <summary>
            /// Same as the single-value form but with two values kept in order. Only v1 is
            /// inspected for the type, and that holds for v2 too because both share T.
            /// </summary>
            private VariantData Treatment<T>(string path, T v1, T v2)
            {
                var type = ConfigDataType.Number;

                if (v1 is int || v1 is double) type = ConfigDataType.Number;
                if (v1 is bool) type = ConfigDataType.Boolean;
                if (v1 is string) type = ConfigDataType.Text;
                if (v1 is TGBinaryInfo) type = ConfigDataType.Binary;

                var cfgVar1 = ConfigElement.Create(type, JToken.FromObject(v1));
                var cfgVar2 = ConfigElement.Create(type, JToken.FromObject(v2));

                variant.Treatments.Add(new ExperimentTreatment{
                    Path = path,
                    Type = type,
                    Values = new[] {cfgVar1, cfgVar2}
                });

                return this;
            }

            /// <summary>
            /// Three-value form; the Values array keeps v1, v2 and v3 in that order.
            /// </summary>
            private VariantData Treatment<T>(string path, T v1, T v2, T v3)
            {
                var type = ConfigDataType.Number;

                if (v1 is int || v1 is double) type = ConfigDataType.Number;
                if (v1 is bool) type = ConfigDataType.Boolean;
                if (v1 is string) type = ConfigDataType.Text;
                if (v1 is TGBinaryInfo) type = ConfigDataType.Binary;

                var cfgVar1 = ConfigElement.Create(type, JToken.FromObject(v1));
                var cfgVar2 = ConfigElement.Create(type, JToken.FromObject(v2));
                var cfgVar3 = ConfigElement.Create(type, JToken.FromObject(v3));

                variant.Treatments.Add(new ExperimentTreatment{
                    Path = path,
                    Type = type,
                    Values = new[] {cfgVar1, cfgVar2, cfgVar3}
                });
                return this;
            }

            /// <summary>
            /// Returns the wrapped variant itself, so treatments added later through this wrapper
            /// also appear in any experiment that already holds it.
            /// </summary>
            public ExperimentVariant Get()
            {
                return variant;
            }
        }

        /// <summary>
        /// Fluent wrapper around one Experiment; each setter writes straight into the experiment,
        /// its Settings or its Target and returns this for chaining.
        /// </summary>
        public class ExperimentData
        {
            protected Experiment experiment;

            public ExperimentData(Experiment experiment)
            {
                this.experiment = experiment;
            }

            /// <summary>
            /// Overwrites any TargetSegment set through the targetValid argument of
            /// ExperimentMock.Experiment; the last call wins.
            /// </summary>
            public ExperimentData Target(BaseConditionStructure strct)
            {
                experiment.Settings.TargetSegment = strct;

                return this;
            }

            public ExperimentData Id(int id)
            {
                experiment.Id = id;

                return this;
            }

            public ExperimentData AppId(int id)
            {
                experiment.AppId = id;

                return this;
            }

            public ExperimentData Name(string name)
            {
                experiment.Name = name;

                return this;
            }

            public ExperimentData Finished(bool val)
            {
                experiment.Finished = val;

                return this;
            }

            public ExperimentData FormatVersion(string version)
            {
                experiment.FormatVersion = version;

                return this;
            }

            public ExperimentData Updated(DateTime val)
            {
                experiment.Updated = val;

                return this;
            }

            public ExperimentData StartDate(DateTime val)
            {
                experiment.Settings.StartDate = val;

                return this;
            }

            public ExperimentData EndDate(DateTime val)
            {
                experiment.Settings.EndDate = val;

                return this;
            }

            public ExperimentData Exposure(float val)
            {
                experiment.Settings.Exposure = val;

                return this;
            }

            public ExperimentData MinVersion(string val)
            {
                experiment.Settings.MinVersion = val;

                return this;
            }

            /// <summary>
            /// Switches the target to a config and sets its version, which is 0 when omitted; any
            /// EventId set earlier stays in place.
            /// </summary>
            public ExperimentData TargetConfig(int version = 0)
            {
                experiment.Target.Target = ExperimentTarget.Config;
                experiment.Target.ConfigVersion = version;

                return this;
            }

            /// <summary>
            /// Switches the target to an event; ConfigVersion keeps whatever value it had.
            /// </summary>
            public ExperimentData TargetEvent(int eventId)
            {
                experiment.Target.Target = ExperimentTarget.Event;
                experiment.Target.EventId = eventId;

                return this;
            }

            /// <summary>
            /// Appends to Settings.Segments, which the Experiment must already hold as a list;
            /// passing the same segment twice adds it twice.
            /// </summary>
            public ExperimentData Segment(ExperimentSegment segment)
            {
                experiment.Settings.Segments.Add(segment);

                return this;
            }

            /// <summary>
            /// Adds the variant object held by the wrapper, not a copy, so later Treatment calls on
            /// that wrapper still change this experiment's variant.
            /// </summary>
            public ExperimentData Variant(VariantData variant)
            {
                experiment.Variants.Add(variant.Get());

                return this;
            }

            public ExperimentData Variant(ExperimentVariant variant)
            {
                experiment.Variants.Add(variant);

                return this;
            }

            public Experiment Get()
            {
                return experiment;
            }

            /// <summary>
            /// Replaces any earlier exclusion list with a new list copied from the arguments;
            /// calling with no arguments leaves an empty list.
            /// </summary>
            public ExperimentData Exclusion(params int[] exclusions)
            {
                experiment.Settings.Exclusion = new List<int>(exclusions);

                return this;
            }
        }

        /// <summary>
        /// Returns a new Boolean literal condition whose value is true or false, as passed.
        /// </summary>
        public static BaseConditionStructure Target(bool valid)
        {
            if (valid)
            {
                return new LiteralConditionStructure
                       {
                           ValueType = ContextValueType.Boolean,
                           Value = (JToken)true
                       };
            }

            return new LiteralConditionStructure
                   {
                       ValueType = ContextValueType.Boolean,
                       Value = (JToken)false
                   };
        }

        /// <summary>
        /// The new variant starts active, and distribution is stored as given with no range check.
        /// </summary>
        public static VariantData Variant(int id, float distribution, string name)
        {
            return new VariantData(new ExperimentVariant {Active = true, Distribution = distribution, Id = id, Name = name});
        }


        /// <summary>
        /// Fills the defaults: app and creator 1, format version 1.1, a window from now to one hour
        /// later, exposure 1.0, minimum version 0.0.0 and a config target. A null targetValid
        /// leaves TargetSegment as the Experiment constructor set it; true or false installs the
        /// matching Boolean literal.
        /// </summary>
        public static ExperimentData Experiment(int id, string name = "ExpMock", bool finished = false,
                                                bool? targetValid = null)
        {

            // Settings and Target use nested initializers without new, which assign into objects
            // the Experiment already holds, so its constructor must create them or this line
            // throws NullReferenceException.
            var exp = new Experiment
                      {
                          FingerprintId = "000000000-00000000-000000",
                          AppId = 1,
                          CreatorId = 1,
                          Finished = finished,
                          FormatVersion = "1.1",
                          Id = id,
                          Name = name,
                          Updated = DateTime.Now,
                          Settings =
                          {
                              StartDate = DateTime.Now,
                              EndDate = DateTime.Now.AddHours(1),
                              Exposure = 1.0f,
                              MinVersion = "0.0.0"
                          },
                          Target = {Target = ExperimentTarget.Config}
                      };

            if (targetValid != null)
            {
                if (targetValid.Value)
                {
                    exp.Settings.TargetSegment = new LiteralConditionStructure
                                                 {
                                                     ValueType = ContextValueType.Boolean,
                                                     Value = (JToken)true
                                                 };
                }
                else
                {
                    exp.Settings.TargetSegment = new LiteralConditionStructure
                                                 {
                                                     ValueType = ContextValueType.Boolean,
                                                     Value = (JToken)false
                                                 };
                }
            }

            return new ExperimentData(exp);
        }

        /// <summary>
        /// The id doubles as the segment name, and the structure is a Boolean literal that is true
        /// when valid and false otherwise.
        /// </summary>
        public static ExperimentSegment Segment(string id, bool valid)
        {
            var segment = new ExperimentSegment();
            segment.Id = id;
            segment.Name = id;

            if (valid)
            {
                segment.Structure = new LiteralConditionStructure
                                    {
                                        ValueType = ContextValueType.Boolean,
                                        Value = (JToken)true
                                    };
            }
            else
            {
                segment.Structure = new LiteralConditionStructure
                                    {
                                        ValueType = ContextValueType.Boolean,
                                        Value = (JToken)false
                                    };
            }

            return segment;
        }
    }
}
