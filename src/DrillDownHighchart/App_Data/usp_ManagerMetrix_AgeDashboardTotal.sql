SELECT Age, COUNT(*) AS AgeCount FROM Items
WHERE SystemId = @intSystemId AND ManagerId = @intLoggedinUserId
GROUP BY Age ORDER BY Age
