/*
 * Wraps typed config values and active mutations as read-only public objects. Each typed variable
 * copies its identifier out of the underlying config object once, at construction, and offers it
 * through an implicit conversion. The shared base class stores a short name taken from the path,
 * plus the variable's mutation and segment ids.
 */
using JetBrains.Annotations;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG
{
	[PublicAPI]
	public abstract class TGConfigVariable
	{
		public readonly string Name;
		public readonly string MutationId;
		public readonly string SegmentId;

		public abstract TGConfigDataType Type { get; }

		/// <summary>
		/// Name comes from the path argument, not from the variable. Two paths that end in the same
		/// segment therefore give the same Name.
		/// </summary>
		protected TGConfigVariable(string path, ConfigVariable variable)
		{
			Name = PathToName(path);
			MutationId = variable.MutationId;
			SegmentId = variable.SegmentId;
		}

		protected static string PathToName(string path)
		{
			// Keeps only the text after the last dot. For "a.b.speed", the last dot is at index 3,
			// so Substring(4, 9 - 3 - 1 = 5) gives "speed". A path with no dot is returned whole,
			// and a path ending in a dot, such as "a.", gives an empty string.
			var lastIndexOfDelimeter = path.LastIndexOf('.');
			return lastIndexOfDelimeter != -1 ? path.Substring(lastIndexOfDelimeter + 1, path.Length - lastIndexOfDelimeter - 1) : path; 
		}
	}


	[PublicAPI]
	public class TGFlowId : TGConfigVariable
	{
		public readonly long Value;

		public TGFlowId(string name, ConfigFlowId text) : base(name, text)
		{
			Value = text.FlowIdentifier.Id;
		}

		public override TGConfigDataType Type { get { return TGConfigDataType.FlowId; } }

		/// <summary>
		/// Lets a TGFlowId be passed wherever a long is expected. Converting a null reference
		/// throws a NullReferenceException, because the operator reads data.Value.
		/// </summary>
		public static implicit operator long(TGFlowId data) { return data.Value; }
	}

	[PublicAPI]
	public class TGItemId : TGConfigVariable
	{
		public readonly System.Guid Value;

		public TGItemId(string name, ConfigItemId text) : base(name, text)
		{
			Value = text.ItemIdentifier.Id;
		}

		public override TGConfigDataType Type { get { return TGConfigDataType.ItemId; } }

		/// <summary>
		/// Same conversion pattern as TGFlowId, but to a Guid. A null TGItemId also throws here.
		/// </summary>
		public static implicit operator System.Guid(TGItemId data) { return data.Value; }
	}

	[PublicAPI]
	public class TGMutation
	{
		public readonly string Id;
		public readonly string Name;
		public readonly string Path;
		public readonly string ActiveSegmentName;

		public TGMutation(ActiveMutation activeMutation)
		{
			Id = activeMutation.Mutation.Id;
			Name = activeMutation.Mutation.Name;
			Path = activeMutation.Mutation.Path;
			// Only the first segment's name is kept. With no segments the name is an empty string,
			// not null.
			ActiveSegmentName = activeMutation.Segments.Count > 0 ? activeMutation.Segments[0].Name : string.Empty;
		}
	}

	[PublicAPI]
	public class TGPackageId : TGConfigVariable
	{
		public readonly System.Guid Value;

		public TGPackageId(string name, ConfigPackageId text) : base(name, text)
		{
			Value = text.PackageIdentifier.Id;
		}

		public override TGConfigDataType Type { get { return TGConfigDataType.PackageId; } }

		public static implicit operator System.Guid(TGPackageId data) { return data.Value; }
	}
}
