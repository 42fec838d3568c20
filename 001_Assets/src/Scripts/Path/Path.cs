using UnityEngine;
using System.Collections.Generic;

public class Path : MonoBehaviour
{
    public List<Route> Routes= new List<Route>();
    public Waypoint Root = null;
    public int selectedRouteIndex = 0;

    public Route GetRoute(int selectedRoute)
    {
        if (Routes.Count == 0)
        {
            return null;
        }

        selectedRoute = Mathf.Clamp(selectedRoute, 0, Routes.Count - 1);

        return Routes[selectedRoute];
    }

    public int RandomRouteIndex { get { return Random.Range(0, Routes.Count); } }

    public Route RandomRoute
    {
        get
        {
            if (Routes.Count == 0) { return null; }

            return Routes[RandomRouteIndex];
        }
    }
    
    public Waypoint CreateRoot()
    {
        if (Root == null)
        {
            Root = Waypoint.CreateWaypoint(this);
            Root.Owner = this;
        }

        return Root;
    }

    public void CalculateRoutes()
    {
        Routes.Clear();

		while (Root != null && !Root.isRoot) {
			Root = Root.Prev;
		}
		
        if (Root != null)
        {
            Root.CalculateRoute(this);
        }

        foreach (Route route in Routes)
        {
            route.Recalculate();
        }

        //Sort the routes by shortest to Longest
        Routes.Sort(delegate(Route x, Route y)
        {
            return x.Distance.CompareTo(y.Distance);
        }
                    );
    }
}
