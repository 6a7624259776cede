// Stands in for the leaderboard server and its sign-in: the scores sent per song, kept in memory and ranked.
using System.Collections.Generic;
using System.Linq;

public class LeaderBoardRequest
{
    public static LeaderBoardRequest Instance { get; } = new LeaderBoardRequest();

    public class ListUsers
    {
        public int index;
        public string fbName;
        public int score;
        public int level;
    }

    public string fbName = "Player";
    private Dictionary<int, Dictionary<string, ListUsers>> songScores = new Dictionary<int, Dictionary<string, ListUsers>>();

    public void UpdateUserData(int songId, int score, int level)
    {
        if (!songScores.TryGetValue(songId, out var users))
        {
            users = songScores[songId] = new Dictionary<string, ListUsers>();
        }
        if (!users.TryGetValue(fbName, out var user))
        {
            user = users[fbName] = new ListUsers { fbName = fbName, score = score };
        }
        user.score = System.Math.Max(user.score, score);
        user.level = level;
    }

    public List<ListUsers> GetEachSongRanking(int songId)
    {
        if (!songScores.TryGetValue(songId, out var users))
        {
            return new List<ListUsers>();
        }
        var ranked = users.Values.OrderByDescending(u => u.score).ToList();
        for (int i = 0; i < ranked.Count; i++)
        {
            ranked[i].index = i + 1;
        }
        return ranked;
    }
}
