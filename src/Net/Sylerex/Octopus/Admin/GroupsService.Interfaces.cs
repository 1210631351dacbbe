/*
 * Client and server contracts for managing groups and their membership. The client side reports
 * each result through onSuccess or onFailure, with onAny and ctx optional. The server side takes a
 * leading context argument and returns the GroupsService.Out value synchronously.
 */
namespace Net.Sylerex.Octopus.Admin
{
	using Net.Sylerex.Octopus.Auth;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	public interface IGroupsServiceClient<C> where C : class, IClientTransportContext
	{
		void GetGroups(Action<GroupsService.OutGetGroups> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetGroup(GroupID id, Action<GroupsService.OutGetGroup> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void CreateGroup(GroupData data, Action<GroupsService.OutCreateGroup> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// The target group is named by id, and its new values come in a separate GroupData, the
		/// same shape CreateGroup takes.
		/// </summary>
		void UpdateGroup(GroupID id, GroupData data, Action<GroupsService.OutUpdateGroup> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeleteGroup(GroupID id, Action<GroupsService.OutDeleteGroup> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Membership changes one user at a time; AddUser and RemoveUser take the same group and
		/// user pair.
		/// </summary>
		void AddUser(GroupID group, UserID user, Action<GroupsService.OutAddUser> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void RemoveUser(GroupID group, UserID user, Action<GroupsService.OutRemoveUser> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IGroupsServiceServer<C>
	{
		GroupsService.OutGetGroups GetGroups(C ctx);
		GroupsService.OutGetGroup GetGroup(C ctx, GroupID id);
		GroupsService.OutCreateGroup CreateGroup(C ctx, GroupData data);
		GroupsService.OutUpdateGroup UpdateGroup(C ctx, GroupID id, GroupData data);
		GroupsService.OutDeleteGroup DeleteGroup(C ctx, GroupID id);
		GroupsService.OutAddUser AddUser(C ctx, GroupID group, UserID user);
		GroupsService.OutRemoveUser RemoveUser(C ctx, GroupID group, UserID user);
	}
}
