<?php
// Team Server software: creates the tables from the SQL that the installer wrote into
// databaseinfo.php. Replies "ok ret", or err[TSE000] / err[TSE001] / err[TSE002].
include "databaseinfo.php";
mysqli_report(MYSQLI_REPORT_OFF);
$db = @mysqli_connect($database["server"], $database["user"], $database["password"]);
if (!$db)
	die("err[TSE000]");
if (!mysqli_select_db($db, $database["database"]))
	die("err[TSE001]");
mysqli_set_charset($db, "utf8mb4");
foreach (array("SQLToInstall", "SQLToInstall2", "SQLToInstall3", "SQLToInstall4") as $key)
	if (!mysqli_query($db, $database[$key]))
		die("err[TSE002]");
echo "ok ret";
