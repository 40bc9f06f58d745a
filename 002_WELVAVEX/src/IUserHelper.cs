/*
 * Declares friend operations for Dradevo users: list, add, change status and search by nickname,
 * each with a callback.
 */
using UnityEngine;

public interface IUserHelper
{
    void RequestFriends(DradevoRequest callbackObject);
    void AddFriend(int userKey, DradevoRequest callbackObject);
    void UpdateFriendStatus(int userKey, DradevoUser.FriendStatus status, DradevoRequest callbackObject);
    void RequestSearchUsers(string nickname, DradevoRequest callbackObject);
}
