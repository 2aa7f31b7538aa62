/*
 * Finds a fewest-steps route between two map locations by searching over Location.neighbors,
 * keeping scores and parent links on the shared Location objects. The constructor resets those
 * fields, runs Search, then follows cameFrom back from goal to build path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathFinder
{
	public bool pathFound;
	public List<Location> path;

	List<Location> openSet;
	List<Location> closedSet;

	public PathFinder(Location start, Location goal)
	{
		// Scores and parents live on shared locations, so stale cameFrom links from an earlier
		// search would corrupt this one.
		foreach(Location l in MapGenerator.locations)
		{
			l.cameFrom = null;
			l.gScore = 0;
			l.fScore = 0;
		}
		
		pathFound = Search(start, goal);
		
		if(pathFound == true)
			path = CreatePath(goal.cameFrom, goal);
		else
			path = null;
	}
	
	/// <summary>
	/// Counts edges, not locations: start, middle, goal gives 2; start equal to goal gives 0.
	/// </summary>
	public int GetPathMoveCount()
	{
		if(path != null)
			return this.path.Count - 1;

		return -1;
	}

	bool Search(Location start, Location goal)
	{
		closedSet = new List<Location>();
		openSet = new List<Location>();
        
        openSet.Add(start);
        
        start.gScore = 0;
        // Every fScore is gScore + 1, so ordering by fScore equals ordering by steps from start.
        start.fScore = 1;
        
        while (openSet.Count > 0)
        {
			Location cur = openSet.OrderBy(l=>l.fScore).First();
        	
            if (cur == goal)
            	return true;
            
            openSet.Remove(cur);
            closedSet.Add(cur);
            
            foreach(Location neighbour in cur.neighbors)
            {
                if (closedSet.Contains(neighbour))
                    continue;
                
                int tentScore = cur.gScore + 1;

                // A newly seen neighbour is always taken; a known one is updated only if this
                // route is shorter.
                if (!openSet.Contains(neighbour))
                    openSet.Add(neighbour);
                else if (tentScore >= neighbour.gScore)
                    continue;

                neighbour.cameFrom = cur;
                neighbour.gScore = tentScore;
                neighbour.fScore = neighbour.gScore + 1;
            }
		}
		
		Debug.Log("PF: Path NOT found");
		return false;
	}
	
	/// <summary>
	/// start is closed first and never gains a parent, so the walk stops there; reversing gives
	/// start-to-goal order.
	/// </summary>
	List<Location> CreatePath(Location cameFrom, Location current)
	{
		List<Location> path = new List<Location>();
		
		path.Add(current);
		
		while(current != null)
		{
			current = current.cameFrom;
			if(current != null)
				path.Add(current);
		}
		
		path.Reverse();
		
		return path;
	}
}
