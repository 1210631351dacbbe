/*
 * Data record for an analytics experiment, with identity and timing fields plus tags, content and
 * creator. Besides its own RTTI names it implements ExperimentData and ExperimentBriefData.
 * ToExperimentData and LoadExperimentData move the ExperimentData subset of fields out of and into
 * an instance.
 */
namespace Net.Sylerex.Octopus.Analytics
{
    using System;
    using System.Collections.Generic;
    using IRT;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    
    /// <summary>
    /// Serialization of Experiment goes through Experiment_JsonNetConverter.
    /// </summary>
    [JsonConverter(typeof(Experiment_JsonNetConverter))]
    public class Experiment : ExperimentData, ExperimentBriefData, IRTTI
    {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics";
        public static readonly string RTTI_CLASSNAME = "Experiment";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.Experiment";
        
        /// <summary>
        /// Tags starts as an empty list, so a default-built experiment has a non-null collection.
        /// Other reference properties stay null.
        /// </summary>
        public Experiment()
        {
            Tags = new List<Net.Sylerex.Octopus.Common.Tag>();
        }
        /// <summary>
        /// The tags list is stored by reference, so later changes to the caller's list show in this
        /// experiment.
        /// </summary>
        public Experiment(
          Guid fingerprintID,
          string name,
          DateTime updatedAt,
          DateTime endsAt,
          DateTime startsAt,
          bool closed,
          List<Net.Sylerex.Octopus.Common.Tag> tags,
          ExperimentID id,
          string content,
          Net.Sylerex.Octopus.Auth.UserID createdBy)
        {
            this.FingerprintID = fingerprintID;
            this.Name = name;
            this.UpdatedAt = updatedAt;
            this.EndsAt = endsAt;
            this.StartsAt = startsAt;
            this.Closed = closed;
            this.Tags = tags;
            this.Id = id;
            this.Content = content;
            this.CreatedBy = createdBy;
        }
        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }
        
        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }
        
        public Guid FingerprintID {
            get; set;
        }
        
        public string Name {
            get; set;
        }
        
        public DateTime UpdatedAt {
            get; set;
        }
        
        public DateTime EndsAt {
            get; set;
        }
        
        public DateTime StartsAt {
            get; set;
        }
        
        public bool Closed {
            get; set;
        }
        
        public List<Net.Sylerex.Octopus.Common.Tag> Tags {
            get; set;
        }
        
        public ExperimentID Id {
            get; set;
        }
        
        public string Content {
            get; set;
        }
        
        public Net.Sylerex.Octopus.Auth.UserID CreatedBy {
            get; set;
        }
        /// <summary>
        /// Copies six of the ten properties. FingerprintID, UpdatedAt, Closed and Id are left out,
        /// and the returned struct shares the same Tags list.
        /// </summary>
        public ExperimentData ToExperimentData()
        { 
            return new ExperimentDataStruct {Name = Name, EndsAt = EndsAt, StartsAt = StartsAt, Tags = Tags, Content = Content, CreatedBy = CreatedBy}; 
        }
        /// <summary>
        /// Overwrites the same six properties, including replacing Tags with value's list, and
        /// leaves FingerprintID, UpdatedAt, Closed and Id untouched.
        /// </summary>
        public void LoadExperimentData(ExperimentData value)
        {
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            Content = value.Content;
            CreatedBy = value.CreatedBy;
        }
    }
}
