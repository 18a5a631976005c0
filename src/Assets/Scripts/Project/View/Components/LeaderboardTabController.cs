using System;
using FixedPointy;
using UnityEngine;
using UnityExtensions;

/// <summary>
/// Shows either the global leaderboard or the friends leaderboard, depending on m_isGlobal. The id
/// list and the time it was filled (m_lastUpdate) act as a cache, and Refresh treats that cache as
/// fresh for 20 timestamp units.
/// </summary>
public class LeaderboardTabController : TabController 
{
	[SerializeField]
	private MXDynamicSizeList m_list;
	[SerializeField]
	private UICenterOnChild m_centerOnChild;
	[SerializeField]
	private bool m_isGlobal;
	[SerializeField]
	private GameObject m_noRankings;
	[SerializeField]
	private GameObject m_invite;
	
	private long m_lastUpdate;	
	private BetterList<ulong> m_gameUserIds = new BetterList<ulong>();
	
	/// <summary>
	/// Init the <c>LeaderboardTabController</c>.
	/// </summary>
	/// <param name='dataList'>
	/// Data.
	/// </param>
	public override void Init( object dataList, int tabIndex ) 
	{
		// Zero makes the elapsed check in Refresh fail on its next call, so the held ids are not
		// redrawn from there.
		m_lastUpdate = 0;
	}

	/// <summary>
	/// Refresh this instance.
	/// </summary>
	public override void Refresh()
	{
		m_noRankings.SetActive( false );
		
		// Players logged in through Facebook get the invitation UI to invite their friends to play the game
		m_invite.SetActive( PlayerStatus.IsFacebookUser() );
		
		// If it is less than the cache time, we do not need to retrieve data again
		if ( ( Utilities.CurrentTimeStamp - m_lastUpdate ) < 20 )
		{
			CreateList();
			
			// If it is a friend leaderboard, and the player is not facebook user, we have to display the message to inform him to login through facebook
			// Because we can not get the friends among the leaderboard
			if ( !m_isGlobal && !PlayerStatus.IsFacebookUser() )
			{
				m_noRankings.SetActive( true );
			}
		}
		else if ( !m_isGlobal && !PlayerStatus.IsFacebookUser() )
		{
			// If it is a friend leaderboard, and the player is not facebook user, we have to display the message to inform him to login through facebook
			// Because we can not get the friends among the leaderboard
			m_noRankings.SetActive( true );
			CreateList();
		}
	}
	
	/// <summary>
	/// Raises the selected event.
	/// </summary>
	public void OnSelected()
	{
	}
	
	/// <summary>
	/// Raises the show status event.
	/// </summary>
	public void OnShowStatus()
	{
		Service.Get<SoundService>().Play( Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128 );
		// The row index comes from the parent GameObject's name. That name must parse as an int
		// and fall inside m_gameUserIds, or this throws.
		int index = int.Parse( UIEventTrigger.current.transform.parent.name );
		Service.Get<PopupService>().ShowStatus().Set( Service.Get<ProfileService>()[ m_gameUserIds[ index ] ] );
	}
	
	/// <summary>
	/// Raises the expand clicked event.
	/// </summary>
	public void OnExpandClicked()
	{
		m_list.ToggleExpansion(UIEventTrigger.current.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Resets to top.
	/// </summary>
	public void ResetToTop()
	{
		GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Creates the list.
	/// </summary>
	private void CreateList()
	{
		// This is called even with zero ids, so an empty result still replaces the rows on screen.
		m_list.Create( m_gameUserIds.size, m_gameUserIds, ListType.Vertical );
		
		if ( m_gameUserIds.size > 0 )
		{
			// The spring is raised to 100 only for this jump and then set back to 10, so the order
			// of these three lines matters.
			m_centerOnChild.springStrength = 100;
			int index = m_gameUserIds.IndexOf( ulong.Parse( PlayerStatus.UserId ) );
			// IndexOf gives -1 when the local player is not listed, and Max turns that into the
			// first row.
			m_centerOnChild.CenterOn( m_list.GetItem( Mathf.Max( index, 0 ) ).transform );
			m_centerOnChild.springStrength = 10;
		}
	}
	
	/// <summary>
	/// Raises the leaderboard got event.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void OnLeaderboardGot( object[] param )
	{
		// param[0] must be a boxed int response code and param[1] the JSON string. On any other
		// response, the ids and m_lastUpdate are left as they were.
		EResponseType responseType = (EResponseType)( (int)param[0] );
		string json = (string)param[1];
		if ( responseType == EResponseType.SUCCESS )
		{
			JSONObject jsonResult = new JSONObject( json );
			// Element 0 holds the top list and element 1 holds the entries around the local
			// player.
			JSONObject playerData = jsonResult[ 0 ][ "result" ];
			JSONObject leaderboardData = jsonResult[ 1 ][ "result" ];
			m_gameUserIds.Clear();
			
			// Draft the top 10 user player id list
			if ( playerData[ "Success" ].b )
			{
				JSONObject userIds = playerData[ "GameUserIds" ];
				for ( int i = 0; i < userIds.list.Count; ++i )
				{
					if ( userIds[ i ].u != 0 )
					{
						m_gameUserIds.Add( userIds[ i ].u );
					}
				}
			}
			
			// Without a top list, we can not create the list
			if ( m_gameUserIds.size == 0 )
			{
				// The ids are already cleared here and OnProfileGot is not called, so m_lastUpdate
				// keeps its old value.
				return;
			}
			
			// Draft the lower or upper 5 user player id list
			if ( leaderboardData[ "Success" ].b )
			{
				ulong localGameUserId = ulong.Parse( PlayerStatus.UserId );
				// If the player is already in the top list, only the lower neighbours are added.
				// Otherwise the upper neighbours, the player and the lower neighbours are added in
				// that order. Contains skips ids already listed, and zero ids are dropped.
				if ( m_gameUserIds.Contains( localGameUserId ) )
				{
					JSONObject lowerGameUserIds = leaderboardData[ "LowerGameUserIds" ];
					for ( int i = 0; i < lowerGameUserIds.list.Count; ++i )
					{
						if ( !m_gameUserIds.Contains( lowerGameUserIds[ i ].u ) && lowerGameUserIds[ i ].u != 0 )
						{
							m_gameUserIds.Add( lowerGameUserIds[ i ].u );
						}
					}
				}
				else
				{
					JSONObject upperGameUserIds = leaderboardData[ "UpperGameUserIds" ];
					for ( int i = 0; i < upperGameUserIds.list.Count; ++i )
					{
						if ( !m_gameUserIds.Contains( upperGameUserIds[ i ].u ) && upperGameUserIds[ i ].u != 0 )
						{
							m_gameUserIds.Add( upperGameUserIds[ i ].u );
						}
					}
					
					m_gameUserIds.Add( localGameUserId );
					
					JSONObject lowerGameUserIds = leaderboardData[ "LowerGameUserIds" ];
					for ( int i = 0; i < lowerGameUserIds.list.Count; ++i )
					{
						if ( !m_gameUserIds.Contains( lowerGameUserIds[ i ].u ) && lowerGameUserIds[ i ].u != 0 )
						{
							m_gameUserIds.Add( lowerGameUserIds[ i ].u );
						}
					}
				}
			}
			
			foreach ( ulong gameUserId in m_gameUserIds ) 
			{
				D.Log( "--> " + gameUserId, false );
			}
			
			// When there are data in the list, get the profiles of the players to create the list
			if ( m_gameUserIds.size > 0 )
			{
				Service.Get<ProfileService>().GetProfiles( m_gameUserIds.ToArray(), new MXAction<bool>( OnProfileGot ), true, false );
			}
			// Otherwise, did not continue to retrieve player profile information
			else
			{
				OnProfileGot( true );
			}
		}
	}
	
	private void OnFriendLeaderboardGot( object[] param )
	{
		EResponseType responseType = (EResponseType)( (int)param[0] );
		string json = (string)param[1];
		if ( responseType == EResponseType.SUCCESS )
		{
			JSONObject jsonResult = new JSONObject( json );
			JSONObject playerData = jsonResult[ 0 ][ "result" ];
			m_gameUserIds.Clear();
			
			// Draft the top 10 friends player id list
			if ( playerData[ "Success" ].b )
			{
				JSONObject userIds = playerData[ "GameUserIds" ];
				for ( int i = 0; i < userIds.list.Count; ++i )
				{
					if ( userIds[ i ].u != 0 )
					{
						m_gameUserIds.Add( userIds[ i ].u );
					}
				}
			}
			
			foreach ( ulong gameUserId in m_gameUserIds ) 
			{
				D.Log( "--> " + gameUserId, false );
			}
			
			// When there are data in the list, get the profiles of the players to create the list
			if ( m_gameUserIds.size > 0 )
			{
				Service.Get<ProfileService>().GetProfiles( m_gameUserIds.ToArray(), new MXAction<bool>( OnProfileGot ), true, false );
			}
			// Otherwise, did not continue to retrieve player profile information
			else
			{
				// With no friend ids, the empty list is still stamped and built.
				OnProfileGot( true );
			}
		}
	}
	
	/// <summary>
	/// Raises the profile got event.
	/// </summary>
	/// <param name='success'>
	/// Parameter.
	/// </param>
	private void OnProfileGot( bool success )
	{
		if ( success )
		{
			// Stamped only on success, so a failed profile fetch leaves the cache stale.
			m_lastUpdate = Utilities.CurrentTimeStamp;
			CreateList();
		}
	}
}
