/*
 * Keeps the user's experiment participations in step with the experiment bundles on disk and
 * applies chosen variants either to the config controller or to a game event. At construction it
 * loads persisted state, migrates the older participation file, promotes bundles downloaded in an
 * earlier session from the preparing folder to the current one, loads them, and starts a remote
 * download whose finished ids are queued in State.DownloadedExperiments. CheckUpdates later
 * repeats the promotion and re-evaluates participation for the requested target kinds.
 * Experiments, pastDueEvents and delayedExperiments split loaded bundles into active, expired and
 * waiting sets, while State.Participations keeps per-experiment choices across runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using SyleRex.TG.Bundles.Evaluator;


namespace SyleRex.TG.Bundles
{

	public sealed class ExperimentsController : ControllerWithSaveCoroutine<ExperimentsControllerState>, IMigratable
	{
		/// <summary>
		/// Loaded experiments that passed the past-due, deleted and target-update checks; the
		/// participation evaluator receives this list when deciding each experiment.
		/// </summary>
		public readonly List<ExperimentData> Experiments = new List<ExperimentData>();

		/// <summary>
		/// State files whose Version is below this value go through MigrateState once.
		/// </summary>
		const int LAST_STATE_VERSION = 1;

		readonly ConfigController configController;

		readonly GameEventsController gameEventsController;

		readonly FileStorageController fileStorageController;

		readonly ExperimentFileLoader loader;

		readonly ExperimentParticipationEvaluator participationEvaluator;

		readonly BundleRemoteFilesLoader<ExperimentDescription> downloader;

		readonly ExperimentTraitsCalculator traitsCalculator;

		readonly SystemAnalyticsController systemAnalytics;

		readonly SafeApiMethodExecutor<TGExperiment, int, string> apiExperimentAutoEnroll;


		/// <summary>
		/// Bundles the evaluator reported as past due; they stay out of Experiments but are still
		/// passed to the evaluator, and their files are removed once the server no longer lists
		/// them.
		/// </summary>
		readonly List<ExperimentData> pastDueEvents = new List<ExperimentData>();


		/// <summary>
		/// Bundles whose target could not be updated under the update type at load time;
		/// CheckUpdates moves them into Experiments when a matching update type arrives.
		/// </summary>
		readonly List<ExperimentData> delayedExperiments = new List<ExperimentData>();


		public ExperimentsController(
			ConfigController config,
			GameEventsController gameEvents,
			TraitsController traitsController,
			FileStorageController storageController,
			Version applicationVersion,
			ExpressionExecutor expressionExecutor,
			SystemAnalyticsController systemAnalytics )
			: base( TGFilesPaths.Bundles.ExperimentsControllerState, true, false )
		{
			this.traitsCalculator = new ExperimentTraitsCalculator(traitsController);
			this.gameEventsController = gameEvents;
			this.configController = config;
			this.fileStorageController = storageController;
			this.systemAnalytics = systemAnalytics;
			this.apiExperimentAutoEnroll = new SafeApiMethodExecutor<TGExperiment, int, string>( typeof( TGConfig ), "RaiseExperimentAutoEnroll" );
			this.loader = new ExperimentFileLoader( settings.AppIdString, this.fileStorageController );
			this.participationEvaluator = new ExperimentParticipationEvaluator( applicationVersion, expressionExecutor );
			this.downloader = new BundleRemoteFilesLoader<ExperimentDescription>( "experiments",
				TGFilesPaths.Bundles.Preparing.ExperimentsFolder,
				settings.Bundles.DontLoadRemoteBundles,
				storageController,
				settings.AppIdString,
				MetadataListWasDownloaded );

			// State must be loaded before migration and the local bundle checks, since all of them
			// read and write State.
			this.Load( new ExperimentsControllerState(), true, true );

			if ( this.IsMigrationAvailable() )
			{
				this.Migrate();
			}

			MeasureController.MeasureStart( "CheckLocalUpdates()" );
			// Promotion runs before LoadLocal so bundles finished in a previous session are read
			// from the current folder instead of the older copy.
			this.CheckLocalUpdates();
			MeasureController.MeasureEnd( "CheckLocalUpdates()" );

			MeasureController.MeasureStart( "LoadLocal()" );
			this.LoadLocal();
			MeasureController.MeasureEnd( "LoadLocal()" );

			this.DownloadRemote();
		}

		/// <summary>
		/// Callback the downloader invokes with the server's experiment list; it returns the subset
		/// whose bundles still need fetching. An entry is kept only if it has not yet ended by the
		/// reliable clock and is either unknown locally or newer than the loaded copy, e.g. a
		/// description updated at 12:00 against a local bundle updated at 10:00 is downloaded,
		/// while one updated at 09:00 is skipped.
		/// </summary>
		List<ExperimentDescription> MetadataListWasDownloaded( List<ExperimentDescription> downloadedMetadata )
		{
			// Deleted-from-server flags and past-due cleanup are settled before the download list
			// is built.
			this.HandleDownloadedExperimentDescriptions( downloadedMetadata );

			var needToDownload = new List<ExperimentDescription>();
			for ( int i = 0; i < downloadedMetadata.Count; i++ )
			{
				ExperimentDescription description = downloadedMetadata[i];
				if ( IndependentClock.ReliableUtcNow < description.EndsAt.ToUniversalTime() )
				{
					ExperimentData data = this.Experiments.Find( x => x.ExperimentId == description.Id );
					if ( data != null )
					{
						if ( data.Experiment.Updated.ToUniversalTime() < description.UpdatedAt.ToUniversalTime() )
						{
							needToDownload.Add( description );
						}
					}
					else
					{
						needToDownload.Add( description );
					}
				}
			}
			return needToDownload;
		}


		public bool IsMigrationAvailable()
		{
			return this.State.Version < LAST_STATE_VERSION;
		}


		public void Migrate()
		{
			this.MigrateState();
			this.State.Version = LAST_STATE_VERSION;
			this.Save();
		}


		/// <summary>
		/// Marks every stored participation as deleted from the server when its id is missing from
		/// the list, and clears the mark when it reappears; state is saved after each flag change.
		/// A marked experiment has its files removed the next time LoadExperiments meets it.
		/// </summary>
		void HandleDownloadedExperimentDescriptions( List<ExperimentDescription> descriptions )
		{
			foreach ( ExperimentData participate in this.State.Participations )
			{
				bool hasMetadata = false;
				for ( int i = 0; i < descriptions.Count; i++ )
				{
					if ( descriptions[i].Id == participate.ExperimentId )
					{
						if ( participate.IsDeletedFromServer )
						{
							participate.IsDeletedFromServer = false;
							this.Save();
						}
						hasMetadata = true;
						break;
					}
				}
				if ( !hasMetadata && !participate.IsDeletedFromServer )
				{
					participate.IsDeletedFromServer = true;
					this.Save();
				}
			}

			// Past-due bundles keep their files only while the server still lists them.
			foreach ( ExperimentData pastDue in this.pastDueEvents )
			{
				if ( !descriptions.Exists( x => x.Id == pastDue.ExperimentId ) )
				{
					this.RemoveFilesForExperiment( pastDue.ExperimentId );
				}
			}
		}

		/// <summary>
		/// Imports the older participation file, keyed by experiment id, into State.Participations
		/// without overwriting ids already present. Variant, segment and deleted flag come from the
		/// entry's JSON Data string and default to 0, empty string and false when absent. The old
		/// file is deleted after a successful import and after a parse failure, so migration is
		/// attempted only once.
		/// </summary>
		void MigrateState()
		{
			string statePath = StringUtils.CombinePath( TGFilesPaths.PersistentDataPath, "experimentsParticipation.tg" );
			var persistence = new PersistenceManager( statePath, settings.AppIdString, true );

			Dictionary<int, ParticipateData> participates;
			LoadingResult result = persistence.Load( null, out participates, false, true );

			switch ( result.Result )
			{
				case LoadingResultEnum.FileNotExists:
					break;
				case LoadingResultEnum.ParsingFailed:
					FlowDebug.LogError( "ExperimentsController:: Migration from old state is failed. Migration error: \"{0}\"", result.ErrorMessage );
					FileUtils.FileDelete( statePath );
					break;
				case LoadingResultEnum.Success:
					foreach ( KeyValuePair<int, ParticipateData> oldParticipate in participates )
					{
						if ( this.State.Participations.All( x => x.ExperimentId != oldParticipate.Key ) )
						{
							int variantId = 0;
							string segmentId = string.Empty;
							bool deletedFromServer = false;
							if ( oldParticipate.Value.Data != null )
							{
								JObject jObject = JObject.Parse( oldParticipate.Value.Data );
								if ( jObject != null )
								{
									JToken token;
									token = jObject["Variant"];
									if ( token != null )
									{
										variantId = token.Value<int>();
									}
									token = jObject["Segment"];
									if ( token != null )
									{
										segmentId = token.Value<string>();
									}
									token = jObject["DeletedFromServer"];
									if ( token != null )
									{
										deletedFromServer = token.Value<bool>();
									}
								}
							}

							this.State.Participations.Add( new ExperimentData()
							{
								ExperimentId = oldParticipate.Key,
								Participation = oldParticipate.Value.Participation,
								IsDeletedFromServer = deletedFromServer,
								SegmentId = segmentId,
								VariantId = variantId
							} );
						}
					}
					FlowDebug.Log( "ExperimentsController:: Migration from old state successfully completed." );
					FileUtils.FileDelete( statePath );
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// For each downloaded id, rotates its folders: the old copy is deleted, current becomes
		/// old and preparing becomes current, so the previous bundle stays available to
		/// TryRestoreFromOld. The queue is cleared and saved only when it had entries; the promoted
		/// ids are returned for reloading.
		/// </summary>
		List<long> CheckLocalUpdates()
		{
			var newItems = new List<long>();
			for ( int i = 0; i < this.State.DownloadedExperiments.Count; i++ )
			{
				long id = this.State.DownloadedExperiments[i];
				string idString = id.ToString();
				string currentPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.ExperimentsFolder, idString );
				string preparationPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Preparing.ExperimentsFolder, idString );
				string oldPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Old.ExperimentsFolder, idString );

				FileUtils.DirectoryDelete( oldPath );
				FileUtils.DirectoryMove( currentPath, oldPath, true );
				FileUtils.DirectoryMove( preparationPath, currentPath, true );
				newItems.Add( id );
			}
			if ( this.State.DownloadedExperiments.Count > 0 )
			{
				this.State.DownloadedExperiments.Clear();
				this.Save();
			}
			return newItems;
		}

		/// <summary>
		/// Loads every bundle in the current folder with no update-type restriction; game event
		/// availability is recomputed even when that folder does not exist.
		/// </summary>
		void LoadLocal()
		{
			if ( Directory.Exists( TGFilesPaths.Bundles.Current.ExperimentsFolder ) )
			{
				List<long> ids = this.loader.GetListOfCurrentBundleIds();
				this.LoadExperiments( ids, UpdateExperimentsType.All );
				this.traitsCalculator.Write(this.State.Participations);
				this.Save();
			}
			gameEventsController.ComputeEventsAvailability();
		}

		void LoadExperiments( List<long> ids, UpdateExperimentsType handleType )
		{
			var freshExp = new List<ExperimentData>();
			foreach ( long id in ids )
			{
				Experiment experiment = null;
				List<ManifestFile> manifest = null;

				// A bundle that fails to load falls back to the copy in the old folder; if that
				// also fails the id is skipped.
				BundleLoadingResult result = this.loader.LoadBundle( id, ref experiment, ref manifest );
				if ( result != BundleLoadingResult.Success )
				{
					result = this.loader.TryRestoreFromOld( id, ref experiment, ref manifest );
				}
				if ( result != BundleLoadingResult.Success )
				{
					continue;
				}

				ExperimentData data = this.GetData( experiment );
				data.UsedFiles = manifest;
	            if ( this.participationEvaluator.IsPastDueExperiment( data ) )
				{
					this.pastDueEvents.Add( data );
					continue;
				}
				if ( data.IsDeletedFromServer )
				{
					this.RemoveFilesForExperiment( data.ExperimentId );
					continue;
				}
				if ( !data.Experiment.Target.CanBeUpdated( handleType ) )
				{
					// Any earlier delayed entry with the same id is replaced, so each experiment
					// is delayed at most once.
					this.delayedExperiments.RemoveAll( e => e.ExperimentId == data.ExperimentId );
					this.delayedExperiments.Add( data );
					continue;
				}

				this.Experiments.Add( data );
				freshExp.Add( data );
			}

			// Evaluation runs only after every bundle of the batch is in Experiments and in
			// ascending id order, e.g. ids 12 and 5 are handled 5 then 12.
			freshExp.Sort( ( e1, e2 ) => e1.ExperimentId.CompareTo( e2.ExperimentId ) );
			foreach ( ExperimentData data in freshExp )
			{
				this.HandleItem( data );
			}
		}

		/// <summary>
		/// Evaluates participation, pushes the result to the target, and for participating
		/// experiments registers files; start analytics and auto-enroll fire only when the
		/// experiment moves into Participate from another state.
		/// </summary>
		void HandleItem( ExperimentData data )
		{
			ParticipationEnum oldParticipation = data.Participation;
			this.participationEvaluator.UpdateParticipation( data, this.Experiments, this.gameEventsController.GameEvents, pastDueEvents, BaseController.UserId );

			this.UpdateTarget( data );

			if ( data.Participation == ParticipationEnum.Participate )
			{
				this.ProcessActivatedExperiment( data, oldParticipation != ParticipationEnum.Participate );
			}
		}

		/// <summary>
		/// Registers the bundle's manifest files as referenced by this experiment under its current
		/// folder, then for a new participation sends the start analytics event and invokes the
		/// TGConfig auto-enroll method.
		/// </summary>
		void ProcessActivatedExperiment( ExperimentData data, bool isNew )
		{
			string currentPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.ExperimentsFolder, data.ExperimentId.ToString() );
			var reference = new ReferenceFile( FileSource.Experiment, data.ExperimentId );
			this.fileStorageController.SetReference( data.UsedFiles, reference, currentPath );

			if ( isNew )
			{
				this.ProcessNewExperiment( data );
			}
		}

		void ProcessNewExperiment( ExperimentData data )
		{
			this.systemAnalytics.SendExperimentStart( data.ExperimentId, data.VariantId, data.SegmentId, data.Experiment.General.StartDate, data.Experiment.General.EndDate );
			this.apiExperimentAutoEnroll.Invoke( new TGExperiment( data.Experiment ), data.VariantId, data.SegmentId );
		}

		/// <summary>
		/// Reuses the stored participation when one exists, attaching the freshly loaded
		/// experiment; otherwise creates one and adds it to state. A stored NotParticipate is reset
		/// to NotAvailable when the experiment was updated after ExperimentUpdateTime, so the
		/// evaluator decides again.
		/// </summary>
		ExperimentData GetData( Experiment experiment )
		{
			ExperimentData data = this.State.Participations.Find( x => x.ExperimentId == experiment.Id );
			if ( data != null )
			{
				data.Experiment = experiment;
				if ( data.Participation == ParticipationEnum.NotParticipate && data.ExperimentUpdateTime < experiment.Updated )
				{
					data.Participation = ParticipationEnum.NotAvailable;
				}
			}
			else
			{
				data = new ExperimentData( experiment );
				this.State.Participations.Add( data );
			}
			return data;
		}

		/// <summary>
		/// Drops the storage reference and deletes the current and old folders for the id; the
		/// preparing folder is left alone.
		/// </summary>
		void RemoveFilesForExperiment( int id )
		{
			var reference = new ReferenceFile( FileSource.Experiment, id );
			this.fileStorageController.RemoveReference( reference );
			string idString = id.ToString();
			FileUtils.DirectoryDelete( StringUtils.CombinePath( TGFilesPaths.Bundles.Current.ExperimentsFolder, idString ) );
			FileUtils.DirectoryDelete( StringUtils.CombinePath( TGFilesPaths.Bundles.Old.ExperimentsFolder, idString ) );
		}

		/// <summary>
		/// Re-evaluates loaded experiments whose target kind matches the update type, releases
		/// delayed experiments that now match, promotes and loads newly downloaded bundles, and
		/// reapplies active variants. Returns true when any of these changed something, in which
		/// case traits are rewritten and state saved.
		/// </summary>
		public bool CheckUpdates( UpdateExperimentsType updateType )
		{
			bool applyNewExps = false;

			this.Experiments.Sort( ( e1, e2 ) => e1.ExperimentId.CompareTo( e2.ExperimentId ) );
			for ( int i = 0; i < this.Experiments.Count; i++ )
			{
				ExperimentData data = this.Experiments[i];
				if ( updateType == UpdateExperimentsType.OnlyGameEvents && data.Experiment.Target.Target == ExperimentTarget.Config )
				{
					continue;
				}
				if ( updateType == UpdateExperimentsType.OnlyConfig && data.Experiment.Target.Target == ExperimentTarget.Event )
				{
					continue;
				}
				if ( this.RecalculateExperiment( data ) )
				{
					applyNewExps = true;
				}
			}

			var freshExp = new List<ExperimentData>();
			// Walking backwards lets RemoveAt drop entries without shifting ones still to visit.
			for ( int i = this.delayedExperiments.Count - 1; i >= 0; i-- )
			{
				ExperimentData data = this.delayedExperiments[i];
				if ( ( data.Experiment.Target.Target == ExperimentTarget.Config && updateType != UpdateExperimentsType.OnlyGameEvents ) ||
				     ( data.Experiment.Target.Target == ExperimentTarget.Event && updateType != UpdateExperimentsType.OnlyConfig ) )
				{
					applyNewExps = true;
					// The released bundle has its expression cache cleared and is deactivated on
					// its target before it is added back and evaluated.
					this.RemoveOldExperiment( data );
					freshExp.Add( data );
					this.delayedExperiments.RemoveAt( i );
				}
			}
			freshExp.Sort( ( e1, e2 ) => e1.ExperimentId.CompareTo( e2.ExperimentId ) );
			foreach ( ExperimentData data in freshExp )
			{
				this.Experiments.Add( data );
				this.HandleItem( data );
			}

			List<long> newItems = this.CheckLocalUpdates();
			if ( newItems.Count > 0 )
			{
				applyNewExps = true;
				for ( int i = 0; i < newItems.Count; i++ )
				{
					ExperimentData oldExp = this.Experiments.Find( e => e.Experiment.Id == newItems[i] );
					// Only versions whose target accepts this update type are removed; a newer
					// bundle for a blocked target lands in delayedExperiments when loaded.
					if ( oldExp != null && oldExp.Experiment.Target.CanBeUpdated( updateType ) )
					{
						this.RemoveOldExperiment( oldExp );
					}
				}
				this.LoadExperiments( newItems, updateType );
			}

			this.AttemptToApplyExperiments( updateType );
            
			if( updateType != UpdateExperimentsType.OnlyConfig )
			{
				this.gameEventsController.ComputeEventsAvailability();
			}

			if ( applyNewExps )
			{
			    this.traitsCalculator.Write(this.State.Participations);
				this.Save();
			}

			return applyNewExps;
		}

		/// <summary>
		/// Pushes every participating experiment whose target accepts the update type to that
		/// target again.
		/// </summary>
		public void AttemptToApplyExperiments( UpdateExperimentsType updateType )
		{
			for ( int i = 0; i < this.Experiments.Count; i++ )
			{
				ExperimentData data = this.Experiments[i];
				if ( data.Participation == ParticipationEnum.Participate && data.Experiment.Target.CanBeUpdated( updateType ) )
				{
					this.UpdateTarget( data );
				}
			}
		}

		/// <summary>
		/// Clears the experiment's cached expressions, removes it from Experiments and deactivates
		/// its variant on the config controller or on its game event, if that event is found.
		/// </summary>
		void RemoveOldExperiment( ExperimentData oldExp )
		{
			this.participationEvaluator.ClearExpressionsCache( oldExp.Experiment );
			this.Experiments.Remove( oldExp );
			if ( oldExp.Experiment.Target.Target == ExperimentTarget.Event )
			{
				GameEventData gameEvent = this.gameEventsController.GameEvents.Find( e => e.GameEventId == oldExp.Experiment.Target.EventId );
				if ( gameEvent != null )
				{
					gameEvent.GameEvent.ActivateExperiment( false, oldExp.Experiment, oldExp.VariantId, oldExp.SegmentId );
				}
			}
			else
			{
				this.configController.ActivateExperiment( false, oldExp.Experiment, oldExp.VariantId, oldExp.SegmentId );
			}
		}

		/// <summary>
		/// Returns false without touching the target when the evaluator reports no change. On a
		/// change isNew is passed as true, so any reported change that leaves the user
		/// participating sends start analytics and auto-enroll again.
		/// </summary>
		bool RecalculateExperiment( ExperimentData data )
		{
			if ( !this.participationEvaluator.UpdateParticipation( data, this.Experiments, this.gameEventsController.GameEvents, this.pastDueEvents, BaseController.UserId ) )
			{
				return false;
			}

			this.UpdateTarget( data );
			if ( data.Participation == ParticipationEnum.Participate )
			{
				this.ProcessActivatedExperiment( data, true );
			}

			return true;
		}

		/// <summary>
		/// Activates or deactivates the variant on the experiment's target according to its
		/// participation; an event target whose game event is not found is skipped silently.
		/// </summary>
		void UpdateTarget( ExperimentData data )
		{
			switch ( data.Experiment.Target.Target )
			{
				case ExperimentTarget.Config:
					this.configController.ActivateExperiment( data.Participation == ParticipationEnum.Participate, data.Experiment, data.VariantId, data.SegmentId );
					break;
				case ExperimentTarget.Event:
					GameEventData target = this.gameEventsController.GameEvents.Find( e => data.Experiment.Target.EventId == e.GameEventId );
					if ( target == null )
					{
						return;
					}
					target.GameEvent.ActivateExperiment( data.Participation == ParticipationEnum.Participate, data.Experiment, data.VariantId, data.SegmentId );
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Manual override of participation for an experiment in Experiments; delayed or past-due
		/// experiments are ignored. Joining checks that the segment, when given, and the variant
		/// exist. If currently participating, the old variant is deactivated first, e.g. switching
		/// from variant 1 to 2 deactivates 1, then activates 2, with no new start analytics because
		/// the old state was Participate. Leaving resets variant and segment to the defaults.
		/// </summary>
		public void ChangeParticipation( int expId, bool participation, int variantId = 0, string segmentId = null )
		{
			var data = this.Experiments.Find( e => e.Experiment.Id == expId );
			if ( data == null )
			{
				return;
			}

			if ( participation )
			{
				if ( segmentId != null )
				{
					bool segmentFinded = data.Experiment.General.Segments.Exists( s => s.Id == segmentId );
					if ( !segmentFinded )
					{
						ConfigDebug.LogWarning( "ExperimentsController:: Segment with id \"{0}\" in experiment \"{1}\" ({2}) was not finded.", segmentId, data.Experiment.Name, data.ExperimentId.ToString() );
						return;
					}
				}

				bool variantFinded = data.Experiment.Variants.Exists( v => v.Id == variantId );
				if ( !variantFinded )
				{
					ConfigDebug.LogWarning( "ExperimentsController:: Experiment's \"{0}\" ({1}) variant {2} doesn't exist.", data.Experiment.Name, data.ExperimentId.ToString(), variantId.ToString() );
					return;
				}
			}

			// Nothing changes when leaving an experiment already marked NotParticipate or
			// rejoining with the same variant and segment.
			if ( data.Participation == ParticipationEnum.NotParticipate && !participation )
			{
				return;
			}

			if ( data.Participation == ParticipationEnum.Participate && participation && data.VariantId == variantId && data.SegmentId == segmentId )
			{
				return;
			}

			ParticipationEnum oldParticipation = data.Participation;
			if ( oldParticipation == ParticipationEnum.Participate )
			{
				data.Participation = ParticipationEnum.NotParticipate;
				this.UpdateTarget( data );
			}
			data.Participation = participation ? ParticipationEnum.Participate : ParticipationEnum.NotParticipate;
			data.VariantId = variantId;
			data.SegmentId = segmentId;
			if ( participation )
			{
				data.ParticipationStartTime = IndependentClock.ReliableNow;
			}
			this.Save();

			if ( participation )
			{
				this.UpdateTarget( data );
				this.ProcessActivatedExperiment( data, oldParticipation != ParticipationEnum.Participate );
			}
		}

		/// <summary>
		/// Each finished download id is queued and saved at once, so its bundle is promoted by the
		/// next CheckLocalUpdates, even after a restart.
		/// </summary>
		public void DownloadRemote()
		{
			this.downloader.DownloadRemote( loadedId =>
			{
				this.State.DownloadedExperiments.Add( loadedId );
				this.Save();
			} );
		}
	}
}
