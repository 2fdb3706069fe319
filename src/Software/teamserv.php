<?php
// Team Server software: the commands of the Team Server Manager (teamserv.php?Comm=...).
// Replies are plain text: success contains "ok ret", failure is err[TSEnnn].
if (!isset($_GET["Comm"]))
	die("VALVINEX Team Server");
include "databaseinfo.php";
mysqli_report(MYSQLI_REPORT_OFF);
$db = @mysqli_connect($database["server"], $database["user"], $database["password"]);
if (!$db)
	die("err[TSE000]");
if (!mysqli_select_db($db, $database["database"]))
	die("err[TSE001]");
mysqli_set_charset($db, "utf8mb4");

// Runs one prepared statement with string parameters; gives the rows of a SELECT, true for
// other statements, false on failure.
function query($sql, $params = array())
{
	global $db;
	$stmt = mysqli_prepare($db, $sql);
	if (!$stmt)
		return false;
	if (count($params) > 0)
		mysqli_stmt_bind_param($stmt, str_repeat("s", count($params)), ...$params);
	if (!mysqli_stmt_execute($stmt))
		return false;
	$result = mysqli_stmt_get_result($stmt);
	return $result === false ? mysqli_stmt_errno($stmt) == 0 : mysqli_fetch_all($result, MYSQLI_ASSOC);
}

// The value of a parameter, or null when it is missing or empty.
function param($name)
{
	return isset($_GET[$name]) && $_GET[$name] !== "" ? $_GET[$name] : null;
}

function joined($rows, $format)
{
	$entries = array();
	foreach ($rows as $row)
		$entries[] = $format($row);
	return implode("|", $entries);
}

$comm = $_GET["Comm"];
if ($comm == "Login")
{
	$name = param("User");
	$pass = param("Pass");
	if ($name === null || $pass === null)
		die("err[TSE009]");
	$rows = query("SELECT `Id` FROM `users` WHERE `Username` = ? AND `Password` = ?", array($name, $pass));
	if (!$rows)
		die("err[TSE003]");
	if (!query("UPDATE `users` SET `LoginID` = ? WHERE `Id` = ?", array(bin2hex(random_bytes(16)), $rows[0]["Id"])))
		die("err[TSE002]");
	die("ok ret " . $rows[0]["Id"]);
}

// Every other command is for a logged-in user.
$userId = param("UserId");
if ($userId === null)
	die("err[TSE008]");
$rows = query("SELECT `Username`, `Level` FROM `users` WHERE `Id` = ? AND `LoginID` <> ''", array($userId));
if (!$rows)
	die("err[TSE016]");
$userName = $rows[0]["Username"];
$isAdmin = (int)$rows[0]["Level"] <= 1;

switch ($comm)
{
	case "Logout":
		if (!query("UPDATE `users` SET `LoginID` = '' WHERE `Id` = ?", array($userId)))
			die("err[TSE004]");
		die("ok ret");
	case "CheckOut":
		$file = param("FileName");
		if ($file === null)
			die("err[TSE010]");
		if (query("SELECT `Name` FROM `CheckedOutFiles` WHERE `FileName` = ?", array($file)))
			die("err[TSE006]");
		if (!query("INSERT INTO `CheckedOutFiles` (`FileName`, `Name`, `CheckOutDate`) VALUES (?, ?, CURDATE())", array($file, $userName)))
			die("err[TSE007]");
		die("ok ret");
	case "CheckIn":
		$file = param("FileName");
		if ($file === null)
			die("err[TSE010]");
		$holder = query("SELECT `Name` FROM `CheckedOutFiles` WHERE `FileName` = ?", array($file));
		if ($holder === false || ($holder && $holder[0]["Name"] != $userName))
			die("err[TSE005]");
		if (!query("DELETE FROM `CheckedOutFiles` WHERE `FileName` = ?", array($file)))
			die("err[TSE005]");
		die("ok ret");
	case "GetCheckedOutFiles":
		$files = query("SELECT `FileName`, `Name` FROM `CheckedOutFiles` ORDER BY `FileName`");
		if ($files === false)
			die("err[TSE002]");
		// The client reads the part after '#' of every entry, so an empty list is sent as "#".
		die("ok ret " . ($files ? joined($files, function ($f) { return $f["FileName"] . "#" . $f["Name"]; }) : "#"));
	case "GetUsers":
		$users = query("SELECT `Username` FROM `users` ORDER BY `Id`");
		if ($users === false)
			die("err[TSE002]");
		die("ok ret " . joined($users, function ($u) { return $u["Username"]; }));
	case "NewUser":
		if (!$isAdmin)
			die("err[TSE017]");
		$name = param("Name");
		$pass = param("Pass");
		$email = param("EMail");
		$level = param("Level");
		if ($name === null || $pass === null || $email === null || $level === null)
			die("err[TSE013]");
		if (!query("INSERT INTO `users` (`Username`, `Password`, `EMail`, `Level`, `LoginID`) VALUES (?, ?, ?, ?, '')", array($name, $pass, $email, $level)))
			die("err[TSE015]");
		die("ok ret");
	case "DelUser":
		if (!$isAdmin)
			die("err[TSE017]");
		$position = param("Id");
		if ($position === null)
			die("err[TSE014]");
		// Id is the position in the GetUsers list, which is ordered by Id.
		$users = query("SELECT `Id` FROM `users` ORDER BY `Id`");
		if (!$users || !ctype_digit($position) || (int)$position >= count($users))
			die("err[TSE002]");
		if (!query("DELETE FROM `users` WHERE `Id` = ?", array($users[(int)$position]["Id"])))
			die("err[TSE002]");
		die("ok ret");
	case "NewMessage":
		$to = param("To");
		$message = param("Msg");
		if ($to === null || $message === null)
			die("err[TSE012]");
		if (!query("INSERT INTO `Messages` (`Message`, `From`, `To`) VALUES (?, ?, ?)", array($message, $userName, $to)))
			die("err[TSE002]");
		die("ok ret");
	case "GetMessages":
		$onlyNew = param("OnlyNew");
		if ($onlyNew === null)
			die("err[TSE011]");
		$messages = query("SELECT `Id`, `From`, `Message` FROM `Messages` WHERE `To` = ? ORDER BY `Id`", array($userName));
		if ($messages === false)
			die("err[TSE002]");
		// The table has no read mark, so new messages are removed once they have been read.
		if ($onlyNew == "True")
			foreach ($messages as $m)
				query("DELETE FROM `Messages` WHERE `Id` = ?", array($m["Id"]));
		die("ok ret " . joined($messages, function ($m) { return $m["From"] . "#" . $m["Message"]; }));
}
die("err[TSE999]");
