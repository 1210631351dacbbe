/*
 * Tracks one matchmaking session. The constructor subscribes to the matchmaking's state updates.
 * Each update stores the new state, builds a room when the found state arrives, and then raises
 * OnUpdated.
 */
using System;
using JetBrains.Annotations;
using SyleRex.TG.Mediator.Rush;

namespace SyleRex.TG
{
    [PublicAPI]
    public class TGMatchmaking
    {
        private readonly Matchmaking mm;
        TGRoom room;
        ITGMatchmakingState state;

        public TGMatchmaking(Matchmaking mm)
        {
            this.mm = mm;
            this.mm.OnMatchmakingStateUpdated += OnMatchmakingStateUpdated;
        }

        public event Action<ITGMatchmakingState> OnUpdated;

        public ITGMatchmakingState State
        {
            get { return state; }

        }

		public TGRoom Room
		{
			get { return room; }
		}
		
		public bool IsReady
        {
            // True only while the latest state is the found state.
            get { return state is TGMatchmakingFoundState; }
        }

        void OnMatchmakingStateUpdated(ITGMatchmakingState updatedState)
        {
            state = updatedState;
            if (state is TGMatchmakingFoundState)
            {
                // A new room wrapper is built on each found state. It is kept after later states
                // that are not found.
                room = new TGRoom(mm.Room);
            }
            // Listeners are called after the state and room are updated, so they can read State
            // and Room.
            if (OnUpdated != null) OnUpdated(state);
        }

        public void Cancel(Action onSuccess)
        {
	        // Hands the cancel request and its success callback on to the matchmaking.
	        mm.Cancel(onSuccess);
        }
    }

	[PublicAPI]
    public class TGMatchmakingCanceledState : ITGMatchmakingState
    {
        /// <summary>
        /// Always reports Canceled.
        /// </summary>
        public MatchmakingState State { get { return MatchmakingState.Canceled; } }
    }

}
