-- The local database ("unit5") that the game downloads as ldb/<version>.png and reads through the Table* classes.
-- Text columns hold localization keys (l10n.csv), resolved with Localization2.Get ("@key|arg" formats with args);
-- Chapters.desc is the chapter's asset bundle number, RaceRewards.name a rank range ("@key|rank", "@key|from~to",
-- "@key|from|percent"), *Collections.units a comma list of pids. Ids follow the game's enums: Stages.mode is
-- TYPE_GAME_MODE (11 adventure, 12 adventureBoss), reward_type and RewardTypes.id are TYPE_REWARD, EventTypes.id
-- is TYPE_EVENT, Quests.quest_type is TYPE_QUEST_TYPE. Stage id = (chapter_no - 1) * 4 + stage_no (4 per chapter).

CREATE TABLE Cars (pid INTEGER PRIMARY KEY, mid INTEGER, order_key INTEGER, group_id INTEGER, grade INTEGER, is_reward INTEGER,
	name TEXT, desc_long TEXT, desc_short TEXT, desc_get TEXT, ab_icon TEXT);
INSERT INTO Cars VALUES
	(1, 1, 1, 1, 1, 0, '@CAR_1', '@CAR_1_LONG', '@CAR_1_SHORT', '@GET_START', 'skill_boost'),
	(2, 2, 2, 1, 2, 0, '@CAR_2', '@CAR_2_LONG', '@CAR_2_SHORT', '@GET_GATCHA', 'skill_jump'),
	(3, 3, 3, 2, 2, 0, '@CAR_3', '@CAR_3_LONG', '@CAR_3_SHORT', '@GET_GATCHA', 'skill_shield'),
	(4, 4, 4, 2, 3, 0, '@CAR_4', '@CAR_4_LONG', '@CAR_4_SHORT', '@GET_GATCHA', 'skill_magnet');

CREATE TABLE CarCollections (group_id INTEGER PRIMARY KEY, units TEXT, cond INTEGER, name TEXT, "desc" TEXT);
INSERT INTO CarCollections VALUES
	(1, '1,2', 2, '@CAR_GROUP_1', '@CAR_GROUP_DESC'),
	(2, '3,4', 2, '@CAR_GROUP_2', '@CAR_GROUP_DESC');

CREATE TABLE CarCollectionSkills (group_id INTEGER, level INTEGER, icon1 TEXT, desc1 TEXT, show1 INTEGER, icon2 TEXT, desc2 TEXT, show2 INTEGER,
	PRIMARY KEY (group_id, level));
INSERT INTO CarCollectionSkills VALUES
	(1, 0, 'skill_speed', '@SKILL_SPEED|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(1, 1, 'skill_speed', '@SKILL_SPEED|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(1, 2, 'skill_speed', '@SKILL_SPEED|10', 1, 'skill_coin', '@SKILL_COIN|10', 1),
	(2, 0, 'skill_score', '@SKILL_SCORE|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(2, 1, 'skill_score', '@SKILL_SCORE|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(2, 2, 'skill_score', '@SKILL_SCORE|10', 1, 'skill_coin', '@SKILL_COIN|10', 1);

CREATE TABLE Pets (pid INTEGER PRIMARY KEY, mid INTEGER, order_key INTEGER, group_id INTEGER, grade INTEGER, is_reward INTEGER,
	name TEXT, desc_long TEXT, desc_short TEXT, desc_get TEXT);
INSERT INTO Pets VALUES
	(1, 1, 1, 1, 1, 0, '@PET_1', '@PET_1_LONG', '@PET_1_SHORT', '@GET_START'),
	(2, 2, 2, 1, 2, 0, '@PET_2', '@PET_2_LONG', '@PET_2_SHORT', '@GET_GATCHA'),
	(3, 3, 3, 2, 2, 0, '@PET_3', '@PET_3_LONG', '@PET_3_SHORT', '@GET_GATCHA'),
	(4, 4, 4, 2, 3, 0, '@PET_4', '@PET_4_LONG', '@PET_4_SHORT', '@GET_GATCHA');

CREATE TABLE PetCollections (group_id INTEGER PRIMARY KEY, units TEXT, cond INTEGER, name TEXT, "desc" TEXT);
INSERT INTO PetCollections VALUES
	(1, '1,2', 2, '@PET_GROUP_1', '@PET_GROUP_DESC'),
	(2, '3,4', 2, '@PET_GROUP_2', '@PET_GROUP_DESC');

CREATE TABLE PetCollectionSkills (group_id INTEGER, level INTEGER, icon1 TEXT, desc1 TEXT, show1 INTEGER, icon2 TEXT, desc2 TEXT, show2 INTEGER,
	PRIMARY KEY (group_id, level));
INSERT INTO PetCollectionSkills VALUES
	(1, 0, 'skill_battery', '@SKILL_BATTERY|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(1, 1, 'skill_battery', '@SKILL_BATTERY|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(1, 2, 'skill_battery', '@SKILL_BATTERY|10', 1, 'skill_coin', '@SKILL_COIN|10', 1),
	(2, 0, 'skill_score', '@SKILL_SCORE|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(2, 1, 'skill_score', '@SKILL_SCORE|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(2, 2, 'skill_score', '@SKILL_SCORE|10', 1, 'skill_coin', '@SKILL_COIN|10', 1);

CREATE TABLE CarCards (pid INTEGER PRIMARY KEY);
INSERT INTO CarCards VALUES (1), (2), (3), (4);
CREATE TABLE PetCards (pid INTEGER PRIMARY KEY);
INSERT INTO PetCards VALUES (1), (2), (3), (4);

CREATE TABLE Chapters (id INTEGER PRIMARY KEY, name TEXT, "desc" TEXT);
INSERT INTO Chapters VALUES (1, '@CHAPTER_1', '1'), (2, '@CHAPTER_2', '2');

-- Stage 1 is Game.tutorialStageId; stages 4 and 8 are the chapters' boss stages; clear_rt is the clear reward's TYPE_REWARD (0: none).
-- Every normal stage races Server/maps/stage_normal.json (five coins, about 700 points for a clean run); the missions ask for that.
CREATE TABLE Stages (id INTEGER PRIMARY KEY, chapter_no INTEGER, stage_no INTEGER, mode INTEGER, icon INTEGER, clear_rt INTEGER,
	"desc" TEXT, desc_mission TEXT);
INSERT INTO Stages VALUES
	(1, 1, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(2, 1, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(3, 1, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(4, 1, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(5, 2, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(6, 2, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(7, 2, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(8, 2, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS');

-- ut: unlock type (0: open, 1: adventure stars), up: its parameter (the star count shown on the lock).
CREATE TABLE CrazyChapters (id INTEGER PRIMARY KEY, name TEXT, ut INTEGER, up INTEGER);
INSERT INTO CrazyChapters VALUES (1, '@CRAZY_1', 0, 0), (2, '@CRAZY_2', 1, 6);

CREATE TABLE Quests (id INTEGER PRIMARY KEY, quest_type INTEGER, order_key INTEGER, name TEXT, reward_type INTEGER, reward_param INTEGER,
	reward_amount INTEGER, qc_aos TEXT);
INSERT INTO Quests VALUES
	(1, 22, 1, '@QUEST_JUMP|50', 1, 0, 100, ''),
	(2, 28, 2, '@QUEST_SCORE|10000', 2, 0, 5, ''),
	(3, 16, 3, '@QUEST_ITEM|20', 4, 0, 1, '');

CREATE TABLE RewardTypes (id INTEGER PRIMARY KEY, name TEXT, "desc" TEXT, icon TEXT);
INSERT INTO RewardTypes VALUES
	(1, '@RW_COIN', '@RW_COIN_DESC', 'icon_coin'),
	(2, '@RW_CUBE', '@RW_CUBE_DESC', 'icon_cube'),
	(3, '@RW_BUBE', '@RW_BUBE_DESC', 'icon_bube'),
	(4, '@RW_KEY1', '@RW_KEY_DESC', 'icon_key1'),
	(5, '@RW_KEY2', '@RW_KEY_DESC', 'icon_key2'),
	(6, '@RW_KEY3', '@RW_KEY_DESC', 'icon_key3'),
	(7, '@RW_KEY1', '@RW_KEY_FREE_DESC', 'icon_key1'),
	(8, '@RW_KEY2', '@RW_KEY_FREE_DESC', 'icon_key2'),
	(9, '@RW_KEY3', '@RW_KEY_FREE_DESC', 'icon_key3'),
	(10, '@RW_KEYS', '@RW_KEY_FREE_DESC', 'icon_keys'),
	(11, '@RW_SPIN', '@RW_SPIN_DESC', 'icon_spin'),
	(12, '@RW_SPIN', '@RW_SPIN_DESC', 'icon_spin'),
	(13, '@RW_TBOX', '@RW_TBOX_DESC', 'icon_tbox'),
	(14, '@RW_TBOX', '@RW_TBOX_DESC', 'icon_tbox'),
	(15, '@RW_CUBE', '@RW_CUBE_DESC', 'icon_cube'),
	(21, '@RW_BOOSTER1', '@RW_BOOSTER_DESC', 'icon_booster1'),
	(22, '@RW_BOOSTER2', '@RW_BOOSTER_DESC', 'icon_booster2'),
	(23, '@RW_BOOSTER3', '@RW_BOOSTER_DESC', 'icon_booster3'),
	(24, '@RW_REVIVE', '@RW_REVIVE_DESC', 'icon_revive'),
	(25, '@RW_RETRY_CRAZY', '@RW_REVIVE_DESC', 'icon_retry'),
	(41, '@RW_CAR', '@RW_CAR_DESC', 'icon_car'),
	(42, '@RW_PET', '@RW_PET_DESC', 'icon_pet'),
	(61, '@RW_CAR_GATCHA', '@RW_CAR_DESC', 'icon_car_gatcha'),
	(62, '@RW_PET_GATCHA', '@RW_PET_DESC', 'icon_pet_gatcha'),
	(63, '@RW_CAR_TICKET', '@RW_CAR_DESC', 'icon_car_ticket'),
	(64, '@RW_PET_TICKET', '@RW_PET_DESC', 'icon_pet_ticket');

CREATE TABLE EventTypes (id INTEGER PRIMARY KEY, name TEXT, cond TEXT);
INSERT INTO EventTypes VALUES
	(1, '@EV_ATTEND', '@EVC_DAY'), (2, '@EV_INVITE', '@EVC_FRIEND'), (3, '@EV_SEND_KEY', '@EVC_KEY'),
	(4, '@EV_USE_CUBE', '@EVC_CUBE'), (5, '@EV_USE_BUBE', '@EVC_BUBE'), (6, '@EV_USE_COIN', '@EVC_COIN'),
	(7, '@EV_GATCHA', '@EVC_GATCHA'), (8, '@EV_GATCHA', '@EVC_GATCHA'), (9, '@EV_SPIN', '@EVC_SPIN'),
	(10, '@EV_USE_KEY', '@EVC_KEY'), (11, '@EV_USE_KEY', '@EVC_KEY'), (12, '@EV_USE_KEY', '@EVC_KEY'),
	(13, '@EV_RACE', '@EVC_RACE'), (14, '@EV_REVIVE', '@EVC_REVIVE'), (15, '@EV_CRAZY', '@EVC_RETRY'),
	(16, '@EV_CRAZY', '@EVC_CRAZY'), (17, '@EV_RACE', '@EVC_WIN'), (18, '@EV_STAR', '@EVC_STAR');

CREATE TABLE RaceLeagues (id INTEGER PRIMARY KEY, name TEXT, icon TEXT);
INSERT INTO RaceLeagues VALUES (1, '@LEAGUE_1', 'league_01'), (2, '@LEAGUE_2', 'league_02'), (3, '@LEAGUE_3', 'league_03');

-- Ids run from 1 without gaps (TableRaceReward.GetInfo reads items[id - 1]); narrower ranges come first.
CREATE TABLE RaceRewards (id INTEGER PRIMARY KEY, name TEXT, reward_type INTEGER, reward_param INTEGER, reward_amount INTEGER);
INSERT INTO RaceRewards VALUES
	(1, '@RANK_ONE|1', 2, 0, 30),
	(2, '@RANK_ONE|2', 2, 0, 20),
	(3, '@RANK_RANGE|3~10', 2, 0, 10),
	(4, '@RANK_PCT|0|50', 1, 0, 500);

-- Inventory and quests (server job 12/13): a third car and pet collection whose reward unit (is_reward 1) the
-- server grants on COLLECTION_GET once cond units are owned; its other unit is the reward of a quest. The new
-- units reuse the models (mid) of units 1 and 2. Quest goals are the names' last argument.
INSERT INTO Cars VALUES
	(5, 1, 5, 3, 2, 0, '@CAR_5', '@CAR_5_LONG', '@CAR_5_SHORT', '@GET_QUEST', 'skill_boost'),
	(6, 2, 6, 3, 3, 1, '@CAR_6', '@CAR_6_LONG', '@CAR_6_SHORT', '@GET_COLLECTION', 'skill_jump');
INSERT INTO CarCollections VALUES (3, '5,6', 1, '@CAR_GROUP_3', '@CAR_GROUP_DESC');
INSERT INTO CarCollectionSkills VALUES
	(3, 0, 'skill_speed', '@SKILL_SPEED|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(3, 1, 'skill_speed', '@SKILL_SPEED|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(3, 2, 'skill_speed', '@SKILL_SPEED|10', 1, 'skill_coin', '@SKILL_COIN|20', 1);
INSERT INTO Pets VALUES
	(5, 1, 5, 3, 2, 0, '@PET_5', '@PET_5_LONG', '@PET_5_SHORT', '@GET_QUEST'),
	(6, 2, 6, 3, 3, 1, '@PET_6', '@PET_6_LONG', '@PET_6_SHORT', '@GET_COLLECTION');
INSERT INTO PetCollections VALUES (3, '5,6', 1, '@PET_GROUP_3', '@PET_GROUP_DESC');
INSERT INTO PetCollectionSkills VALUES
	(3, 0, 'skill_battery', '@SKILL_BATTERY|0', 0, 'skill_coin', '@SKILL_COIN|0', 0),
	(3, 1, 'skill_battery', '@SKILL_BATTERY|5', 1, 'skill_coin', '@SKILL_COIN|0', 0),
	(3, 2, 'skill_battery', '@SKILL_BATTERY|10', 1, 'skill_coin', '@SKILL_COIN|20', 1);
INSERT INTO Quests VALUES
	(4, 28, 4, '@QUEST_SCORE|3000', 41, 5, 1, ''),
	(5, 16, 5, '@QUEST_ITEM|5', 42, 5, 1, '');

-- Chapters 3-8 (stages 9-32): the lobby's locks need these stages to exist (TG.IsLocked: race at 15 cleared,
-- silver league at 20, crazy at 25, gold league at 30).
INSERT INTO Chapters VALUES (3, '@CHAPTER_3', '3'), (4, '@CHAPTER_4', '4'), (5, '@CHAPTER_5', '5'), (6, '@CHAPTER_6', '6'), (7, '@CHAPTER_7', '7'), (8, '@CHAPTER_8', '8');
INSERT INTO Stages VALUES
	(9, 3, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(10, 3, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(11, 3, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(12, 3, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(13, 4, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(14, 4, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(15, 4, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(16, 4, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(17, 5, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(18, 5, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(19, 5, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(20, 5, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(21, 6, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(22, 6, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(23, 6, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(24, 6, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(25, 7, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(26, 7, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(27, 7, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(28, 7, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS'),
	(29, 8, 1, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(30, 8, 2, 11, 1, 0, '@STAGE_DESC', '@MISSION_SCORE|600'),
	(31, 8, 3, 11, 1, 0, '@STAGE_DESC', '@MISSION_COIN|5'),
	(32, 8, 4, 12, 2, 2, '@STAGE_DESC_BOSS', '@MISSION_BOSS');
