SELECT Age, Name, COUNT(*) AS AgeCount FROM Items
WHERE SystemId = @intSystemId AND ManagerId = @intLoggedinUserId AND Age = @AgeType
GROUP BY Age, Name ORDER BY Name
