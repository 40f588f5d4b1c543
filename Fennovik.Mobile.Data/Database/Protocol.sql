-- The gateway protocol: one row for each request MobileService sends, with the mask its reply is
-- read through (MobileExtensions.ParseResponseToDictionary). The build runs it after Schema.sql.
--
-- Requests are hyphenated hex; MobileService fills the {n} placeholders.
-- * GW_GET_DATETIME, GW_GET_BAT_LVL and GW_START_TRANSPARANTMODE are framed: 02 command 03. The
--   gateway acknowledges them with 02 41 command 01 03 (Ack; 02 = Nack, sent with the status when
--   the radio is off) and then replies.
-- * Every other request is a command byte and a fixed payload. A gateway reply is the command
--   byte, the gateway's 8-byte address, the data. A radio frame is 11 bytes: frame type, MAC
--   address, RSSI, correlation level; type 57 confirms a wake-up start, 4 reports a logger
--   detected in the wake-up session, 6 answers a logger slot; 06 and eight 00 end the wake-up.
-- * A request for a logger (46) is relayed to it: 46, MAC address, diver number, a 3-letter
--   operation; it answers with those 13 bytes and its data. A memory read (MEM) adds the start
--   address and the byte count as 5 ASCII hex digits each, with a comma between, and a checksum:
--   the low byte of the sum of those 11 bytes.
-- * The logger's memory is its .DAT image: a 384-byte header (the identification code at 59, the
--   start date "yy/MM/dd HH:mm:ss" at 160, 244 or 328 for channel 1, 2 or 3), the recorded data,
--   then erased bytes (FF). Blocks are 64 bytes (Config.xml M40BlockSize).

INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_START_TRANSPARANTMODE', 'Transparent mode on');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_END_TRANSPARANTMODE', 'Transparent mode off');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_START_WAKEUPSESSION', 'Wake up the loggers around');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_START_WAKEUP_SESSION_LOGGER', 'Wake one logger, open its slot');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_END_AWAKESLOT_LOGGER', 'End the slot of a logger');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_GET_DATETIME', 'Gateway clock');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_GET_BAT_LVL', 'Gateway battery level');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_REBOOT', 'Reboot the gateway');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_READ_ENCRYPTION_KEY', 'Read the encryption key');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_WRITE_ENCRYPTION_KEY', 'Set the encryption key');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_READ_NETWORK_ID', 'Read the network id');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_WRITE_NETWORK_ID', 'Set the network id');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_APPLY_SETTINGS', 'Apply the settings');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_TURN_OFF_SR', 'Short-range radio off');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_SET_WAKEUP_SESSION_DURATION', 'Set the wake-up duration');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_GET_WAKEUP_SESSION_DURATION', 'Read the wake-up duration');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('GW_READ_BATTERY', 'DXT battery, signal and correlation');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('LG_GET_BASE_INFO', 'Logger type, channel, serial and instrument number');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('LG_GET_BAT_VOLTAGE', 'Logger battery voltage');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('LG_GET_LOCACTION_CODE', 'Logger location code');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('LG_GET_DATABLOCK', 'One memory block of a logger');
INSERT INTO TBL_COMMAND (CO_CODE, CO_DESCRIPTION) VALUES ('LG_START_LOGGER', 'Start a logger');

INSERT INTO TBL_PROTOCOL_FRAME_TYPE (FT_NUMBER, FT_DESCRIPTION) VALUES (70, 'Logger request relayed by the gateway, and its answer');

INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (1, '<DATA length=''15''><YEAR start=''9'' length=''1'' datatype=''System.Int32'' /><MONTH start=''10'' length=''1'' datatype=''System.Int32'' /><DAY start=''11'' length=''1'' datatype=''System.Int32'' /><HOUR start=''12'' length=''1'' datatype=''System.Int32'' /><MINUTE start=''13'' length=''1'' datatype=''System.Int32'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (2, '<DATA length=''10''><BATTERYLEVEL start=''9'' length=''1'' datatype=''System.Int32'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (3, '<DATA length=''10''><STATUS start=''9'' length=''1'' datatype=''System.Int32'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (4, '<DATA length=''10''><RESULT start=''9'' length=''1'' datatype=''System.Int32'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (5, '<DATA length=''25''><VALUE start=''9'' length=''16'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (6, '<DATA length=''11''><VALUE start=''9'' length=''2'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (7, '<DATA length=''10''><VALUE start=''9'' length=''1'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (8, '<DATA length=''11''><FRAME_TYPE start=''0'' length=''1'' datatype=''System.Int32'' /><MAC_ADDRESS start=''1'' length=''8'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (9, '<DATA length=''15''><REGISTER start=''10'' length=''1'' /><VALUE start=''11'' length=''2'' datatype=''System.UInt16'' /><RSSI start=''13'' length=''1'' /><COR_LVL start=''14'' length=''1'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (10, '<DATA length=''31''><TYPE start=''13'' length=''1'' datatype=''System.Int32'' /><CHANNEL start=''14'' length=''1'' datatype=''System.Int32'' /><SERIAL start=''15'' length=''8'' datatype=''System.String'' /><INSTRUMENT_NO start=''23'' length=''8'' datatype=''System.String'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (11, '<DATA length=''18''><BATTERY_LEVEL start=''13'' length=''5'' datatype=''System.String'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (12, '<DATA length=''33''><LOCATION_CODE start=''13'' length=''20'' datatype=''System.String'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (13, '<DATA length=''77''><RAWBYTES start=''13'' length=''64'' /></DATA>');
INSERT INTO TBL_PROTOCOL_DATA (PD_ID, PD_MASK) VALUES (14, '<DATA length=''14''><RESULT start=''13'' length=''1'' datatype=''System.Int32'' /></DATA>');

INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('02-54-03', 'GW_GET_DATETIME', 1);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('02-42-03', 'GW_GET_BAT_LVL', 2);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('02-50-03', 'GW_START_TRANSPARANTMODE', 3);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('2B-2B-2B', 'GW_END_TRANSPARANTMODE', NULL);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('57-{0}', 'GW_START_WAKEUPSESSION', 8);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('4C-{0}', 'GW_START_WAKEUP_SESSION_LOGGER', 8);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('45-{0}', 'GW_END_AWAKESLOT_LOGGER', NULL);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('6B', 'GW_READ_ENCRYPTION_KEY', 5);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('4B-{0}', 'GW_WRITE_ENCRYPTION_KEY', 4);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('6E', 'GW_READ_NETWORK_ID', 6);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('4E-{0}', 'GW_WRITE_NETWORK_ID', 4);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('64', 'GW_GET_WAKEUP_SESSION_DURATION', 7);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('44-{0}', 'GW_SET_WAKEUP_SESSION_DURATION', 4);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('53', 'GW_APPLY_SETTINGS', 4);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('52', 'GW_REBOOT', NULL);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('4F', 'GW_TURN_OFF_SR', 3);
INSERT INTO TBL_GATEWAY_PROTOCOL (GP_MESSAGE, CO_CODE, PD_ID) VALUES ('03-{0}-FF', 'GW_READ_BATTERY', 9);

INSERT INTO TBL_LOGGER_PROTOCOL (FT_NUMBER, CO_CODE, LT_TYPE, LP_CODE, LP_NUMBER_OF_DATA, PD_ID, LP_MESSAGE) VALUES (70, 'LG_GET_BASE_INFO', -1, 'INF', 18, 10, '46-{0}-{1}-49-4E-46');
INSERT INTO TBL_LOGGER_PROTOCOL (FT_NUMBER, CO_CODE, LT_TYPE, LP_CODE, LP_NUMBER_OF_DATA, PD_ID, LP_MESSAGE) VALUES (70, 'LG_GET_BAT_VOLTAGE', -1, 'BAT', 5, 11, '46-{0}-{1}-42-41-54');
INSERT INTO TBL_LOGGER_PROTOCOL (FT_NUMBER, CO_CODE, LT_TYPE, LP_CODE, LP_NUMBER_OF_DATA, PD_ID, LP_MESSAGE) VALUES (70, 'LG_GET_LOCACTION_CODE', -1, 'LOC', 20, 12, '46-{0}-{1}-4C-4F-43');
INSERT INTO TBL_LOGGER_PROTOCOL (FT_NUMBER, CO_CODE, LT_TYPE, LP_CODE, LP_NUMBER_OF_DATA, PD_ID, LP_MESSAGE) VALUES (70, 'LG_GET_DATABLOCK', -1, 'MEM', 64, 13, '46-{0}-{1}-4D-45-4D-{2}-2C-30-30-30-34-30-{3}');
INSERT INTO TBL_LOGGER_PROTOCOL (FT_NUMBER, CO_CODE, LT_TYPE, LP_CODE, LP_NUMBER_OF_DATA, PD_ID, LP_MESSAGE) VALUES (70, 'LG_START_LOGGER', -1, 'RUN', 1, 14, '46-{0}-{1}-52-55-4E');
